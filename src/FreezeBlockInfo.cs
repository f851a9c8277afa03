using UnityEngine;

/// <summary>
/// Freeze piece: cannot be dragged; a tap only plays the freeze sound. The Freeze skill turns it
/// into a ball.
/// </summary>
public class FreezeBlockInfo : BlockInfo {
    protected override void SetRecord(bool add, int i) {
        record.SetFreezeBalls(add, i, gameObject);
    }

    protected override void OnMouseDown() {
        audioPlay.PlayFreeze();
    }

    protected override void OnMouseDrag() { }
}
