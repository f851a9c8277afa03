/*
 * Blank block that records itself through the blank entry of the record, zooms the camera when
 * clicked, and ignores drags and trigger contacts.
 */
using UnityEngine;

public class BlankBlockInfo : BlockInfo {
    protected override void SetRecord(bool add, int i) {
        record.SetBlank(add, i);
    }

    protected override void OnMouseDown() {
        cameraZoom.Zoom(myTransform.position);
    }

    protected override void OnMouseDrag() { }

    protected override void OnTriggerEnter2D(Collider2D collision) { }
}
