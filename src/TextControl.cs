using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lock and unlock panel strings of each mode, indexed by LevelType.
/// </summary>
public class TextControl : MonoBehaviour
{
    [Header("鎖定面板說明，依 LevelType")]
    public string[] lockTexts;
    [Header("解鎖面板標題與說明，依 LevelType")]
    public string[] unlockTitles;
    public string[] unlockTexts;

    public void SetLockPanelText(Text text, LevelType levelType)
    {
        text.text = lockTexts[(int)levelType];
    }

    public void SetUnlockLevelInfo(Text text, Text title, LevelType levelType)
    {
        text.text = unlockTexts[(int)levelType];
        title.text = unlockTitles[(int)levelType];
    }
}
