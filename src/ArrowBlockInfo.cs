/*
 * Arrow block variant of BlockInfo that keeps a direction, records itself through the arrow entry
 * of the record, zooms the camera when clicked, and ignores drags and trigger contacts.
 */
using UnityEngine;

public class ArrowBlockInfo : BlockInfo {
    public Vector2 arrowDirection;

    protected override void SetRecord(bool add, int i) {
        record.SetArrow(add, i);
    }

    protected override void OnMouseDown() {
        cameraZoom.Zoom(myTransform.position);
    }

    protected override void OnMouseDrag() { }

    protected override void OnTriggerEnter2D(Collider2D collision) { }
}
