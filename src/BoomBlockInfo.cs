using UnityEngine;

/// <summary>
/// Boom piece: a coloured one is launched like a ball and explodes in its place when cleared; the
/// skill's boom has no colour of its own and explodes when tapped.
/// </summary>
public class BoomBlockInfo : BlockInfo {
    private CameraShake cameraShake;

    protected override void Start() {
        base.Start();
        cameraShake = Camera.main.GetComponent<CameraShake>();
    }

    protected override void SetRecord(bool add, int i) {
        record.SetBoom(add, i);
    }

    protected override void OnMouseDown() {
        if (blockColor == Color.clear)
            Explode();
        else
            base.OnMouseDown();
    }

    protected override void Clear() {
        myTransform.position = startPosition;
        Explode();
    }

    /// <summary>
    /// Clears every piece within one block step around it, diagonals included, as one combo.
    /// </summary>
    void Explode() {
        audioPlay.PlayBoom();
        cameraShake.Shake();
        int cleared = 0;
        foreach (GameObject piece in initializeBoard.liveBlocks.ToArray()) {
            if (piece != gameObject && Vector3.Distance(piece.transform.position, myTransform.position) < BlockStep * 1.5f) {
                piece.GetComponent<BlockInfo>().DestroyBlockNoDetect();
                cleared++;
            }
        }
        combo.StartCombo(cleared + 1);
        DestroyBlock();
    }
}
