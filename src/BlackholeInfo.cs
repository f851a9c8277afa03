/*
 * Black hole block that, after the base setup, turns on its rotation animation, records itself
 * with its GameObject through the record, zooms the camera when clicked, and ignores drags and
 * trigger contacts.
 */
using UnityEngine;

public class BlackholeInfo : BlockInfo {
    public int index;

    protected override void Start() {
        base.Start();
        anim.SetBool("Rotate", true);
    }

    protected override void SetRecord(bool add, int i) {
        record.SetBlackhole(add, i, gameObject);
    }

    protected override void OnMouseDown() {
        cameraZoom.Zoom(myTransform.position);
    }

    protected override void OnMouseDrag() { }

    protected override void OnTriggerEnter2D(Collider2D collision) { }
}
