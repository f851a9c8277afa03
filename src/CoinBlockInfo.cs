using UnityEngine;

/// <summary>
/// Coin ball: clearing it also counts a coin, added to the saved coins when the game ends.
/// </summary>
public class CoinBlockInfo : BlockInfo {
    protected override void Clear() {
        record.addCoin++;
        audioPlay.PlayCoin();
        base.Clear();
    }
}
