using UnityEngine;

/// <summary>
/// Time ball: clearing it also adds seconds to the clock.
/// </summary>
public class TimeBlockInfo : BlockInfo {
    public float addTime = 3f;

    protected override void Clear() {
        sceneControl.currentTime += addTime;
        audioPlay.PlayClock();
        base.Clear();
    }
}
