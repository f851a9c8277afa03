/*
 * Runs the main menu. Start reads LoadData from the Data resource prefab, applies its frame rate,
 * shows any pending unlock, sets the mode locks and syncs the music toggle. PlayerPrefs
 * Level_<type> values drive the locks: 1 is unlocked, 2 is newly unlocked with its panel still to
 * show, and anything else is locked. Mode buttons either play an entry animation and then load the
 * Level scene with the chosen type stored in data, or open the lock panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class MenuControl : MonoBehaviour
{
    Animator anim;
    LoadData data;

    public GameObject strategyLock;
    public GameObject timeLock;

    TextControl textControl;
    public Text lockPanelText;
    public Text lockPanelTitle;

    //Toggle
    public Toggle musicToggle;
    public Toggle soundToggle;

    public AudioPlay audioPlay;
    public BGM bgm;

    void Start()
    {
        anim = GameObject.Find("Canvas").GetComponent<Animator>();
        textControl = GetComponent<TextControl>();
        GameObject loadData = Resources.Load("Data", typeof(GameObject)) as GameObject;
        data = loadData.GetComponent<LoadData>();
        Application.targetFrameRate = data.frameRate;

        //Lock Or Unlock Secene
        DetectCoinNum();
        // DetectCoinNum runs first, so reaching 200 coins announces Strategy in the same launch.
        DisplayUnlockLevel();
        SetLockLevel();
        SetMusicButton();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //Quit
            anim.SetFloat("Speed_Quit", 1);
            anim.SetTrigger("Quit");
        }
    }

    void SetMusicButton()
    {
        // When music is saved as off, the toggle is unticked and bgm.Switch is called.
        if(data.music == false)
        {
            musicToggle.isOn = false;
            bgm.Switch();
        }
    }

    #region LockLevel

    void SetLockLevel()
    {
        // Arcade always breathes; the other modes follow their saved state.
        anim.SetBool("Breathe_Arcade", true);
        SetLock(LevelType.Strategy.ToString(), strategyLock);
        SetLock(LevelType.Time.ToString(), timeLock);
    }

    void DetectCoinNum()
    {
        // The HasKey check makes this fire only once, before Strategy has any saved state.
        if (PlayerPrefs.GetInt("Coin") >= 200 && !PlayerPrefs.HasKey("Level_Strategy"))
        {
            PlayerPrefs.SetInt("Level_Strategy", 2);
        }
    }

    void SetLock(string type, GameObject theLock)
    {
        // A missing key reads as 0. Only 1 hides the lock, so a pending value of 2 still shows it.
        int isCleared = PlayerPrefs.GetInt($"Level_{type}");
        if (isCleared == 1)
        {
            theLock.SetActive(false);
            anim.SetBool($"Breathe_{type}", true);
        }
        else
        {
            anim.SetBool($"Breathe_{type}", false);
        }
    }

    void DisplayUnlockLevel()
    {
        // A pending Strategy unlock is shown first. LockPanelReturn later sets it to 1 and calls
        // this again, so a pending Time unlock can follow. Time is marked 1 as soon as its panel
        // is shown.
        if (PlayerPrefs.GetInt("Level_Strategy") == 2)
        {
            textControl.SetUnlockLevelInfo(lockPanelText, lockPanelTitle, LevelType.Strategy);
            anim.SetFloat("Speed_LockPanel", 1);
            anim.SetTrigger("LockPanel");
        }
        else if (PlayerPrefs.GetInt("Level_Time") == 2)
        {
            textControl.SetUnlockLevelInfo(lockPanelText, lockPanelTitle, LevelType.Time);
            anim.SetFloat("Speed_LockPanel", 1);
            anim.SetTrigger("LockPanel");
            PlayerPrefs.SetInt("Level_Time", 1);
        }
    }
    #endregion

    #region Level Start
    public void LevelArcadeStart()
    {
        StartCoroutine(EnterLevel(LevelType.Arcade, $"Level{LevelType.Arcade}Start"));
    }

    // Time
    public void LevelTimeStart()
    {
        // Only a value of 1 enters the mode; otherwise the lock panel explains the requirement.
        if (PlayerPrefs.GetInt("Level_Time") == 1)
        {
            StartCoroutine(EnterLevel(LevelType.Time, $"Level{LevelType.Time}Start"));
        }
        else
        {
            textControl.SetLockPanelText(lockPanelText, LevelType.Time);
            anim.SetFloat("Speed_LockPanel", 1);
            anim.SetTrigger("LockPanel");
        }
    }

    // Strategy
    public void LevelStrategyStart()
    {
        if (PlayerPrefs.GetInt("Level_Strategy") == 1)
        {
            StartCoroutine(EnterLevel(LevelType.Strategy, $"Level{LevelType.Strategy}Start"));
        }
        else
        {
            textControl.SetLockPanelText(lockPanelText, LevelType.Strategy);
            anim.SetFloat("Speed_LockPanel", 1);
            anim.SetTrigger("LockPanel");
        }
    }
    #endregion

    #region Setting

    ///////////////Setting
    //Return
    public void LockPanelReturn()
    {
        // A speed of -1 plays the panel animation backwards to close it.
        anim.SetFloat("Speed_LockPanel", -1);
        anim.SetTrigger("LockPanel");

        if (PlayerPrefs.GetInt("Level_Strategy") == 2)
        {
            PlayerPrefs.SetInt("Level_Strategy", 1);
            DisplayUnlockLevel();
        }
    }
    #endregion

    //Setting
    public void SettingPanel()
    {
        anim.SetFloat("Speed_SettingPanel", 1);
        anim.SetTrigger("SettingPanel");
    }

    public void SettingPanelReturn()
    {
        anim.SetFloat("Speed_SettingPanel", -1);
        anim.SetTrigger("SettingPanel");
    }

    /// <summary>
    /// The trigger name doubles as the state name. The loop waits each frame until that state has
    /// played once through (normalizedTime &gt;= 1), then stores the mode in data and loads the
    /// Level scene.
    /// </summary>
    IEnumerator EnterLevel(LevelType levelType, string name)
    {
        anim.SetTrigger(name);
        
        while (true)
        {
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
            
            if (info.IsName(name) && info.normalizedTime >= 1.0f)
            {
                data.levelType = levelType;
                SceneManager.LoadScene("Level");
                break;
            }
            yield return null;
        }
    }

    //Quit
    public void QuitReturn()
    {
        // A negative speed reverses the quit panel animation.
        anim.SetFloat("Speed_Quit", -1);
        anim.SetTrigger("Quit");
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void LockAllLevel()
    {
        // Toggles both modes together: anything other than 1 unlocks both, while 1 locks both.
        // Reloading Menu then refreshes the locks.
        if (PlayerPrefs.GetInt("Level_Strategy") != 1)
        {
            PlayerPrefs.SetInt("Level_Strategy", 1);
            PlayerPrefs.SetInt("Level_Time", 1);
        }

        else
        {
            PlayerPrefs.SetInt("Level_Strategy", 0);
            PlayerPrefs.SetInt("Level_Time", 0);
        }

        SceneManager.LoadScene("Menu");
    }

    public void ReplayTutorial()
    {
        // Sets the Tutorial flag to 0 before loading the Tutorial scene.
        PlayerPrefs.SetInt("Tutorial", 0);
        SceneManager.LoadScene("Tutorial");
    }
}
