/*
 * Holds the mode read from the Data prefab, counts down the clock outside Strategy and ends the
 * game by banking coins and the mode's best score in PlayerPrefs. Awake caches the sibling
 * InitializeBoard, DataRecord and ColorControl and the Audio object; Start then fills the skill
 * and move Texts; pieces call AddScore, SetMoveText and GameOver as play goes on.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Level's state: mode, score, clock, moves and skills in their Texts, and the game's end. In
/// the Menu it stays disabled and only loads the Data that AudioPlay.Switch reads.
/// </summary>
public class SceneControl : MonoBehaviour
{
    [HideInInspector]
    public LevelType levelType;
    [HideInInspector]
    public LoadData data;
    [Header("外框上下留給按鈕的高度 (pixel)")]
    public float buttonHeight;
    public BGM bgm;

    [Header("Text")]
    public Text scoreText;
    public Text timeText;
    public Text levelText;
    public Text moveText;
    public Text boomSkillText;
    public Text freezeSkillText;

    [HideInInspector]
    public bool finish;
    [HideInInspector]
    public bool pause;
    [HideInInspector]
    public float currentTime;
    [HideInInspector]
    public float playTime;
    [HideInInspector]
    public int highestCombo;
    [HideInInspector]
    public int addBoomNum;
    [HideInInspector]
    public int deleteFreezeNum;

    private int score;
    private AudioPlay audioPlay;
    private InitializeBoard initializeBoard;
    private DataRecord record;
    private ColorControl colorControl;

    void Awake()
    {
        // Loads the Data prefab from Resources; the mode comes from its LoadData.
        GameObject d = Resources.Load("Data", typeof(GameObject)) as GameObject;
        data = d.GetComponent<LoadData>();
        levelType = data.levelType;

        audioPlay = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioPlay>();
        initializeBoard = GetComponent<InitializeBoard>();
        record = GetComponent<DataRecord>();
        colorControl = GetComponent<ColorControl>();
    }

    void Start()
    {
        // Skill counts are set up before their Texts are written from PlayerPrefs.
        record.InitialSkillNum();
        SetSkillText();
        if (levelType == LevelType.Strategy)
        {
            SetMoveText(initializeBoard.moves);
        }
    }

    /// <summary>
    /// Arcade and Time play against the clock; Strategy against its moves.
    /// </summary>
    void Update()
    {
        if (finish || pause || levelType == LevelType.Strategy)
        {
            return;
        }

        // The clock is clamped to 0; GameOver sets finish, so later frames return early.
        currentTime -= Time.deltaTime;
        if (currentTime <= 0)
        {
            currentTime = 0;
            GameOver();
        }
        // The "0" format rounds, so 2.6 seconds shows as "3".
        timeText.text = currentTime.ToString("0");
        bgm.ControlPitch(levelType);
    }

    public void GameOver()
    {
        finish = true;
        initializeBoard.canCreateBlock = false;
        audioPlay.PlayGameOver();
        // Coins cleared this game are added to the saved total.
        PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") + record.addCoin);

        // One best score per mode, such as "BestScore_Strategy"; an unset key reads as 0, so any
        // positive first score is a record.
        string best = "BestScore_" + levelType;
        if (score > PlayerPrefs.GetInt(best))
        {
            PlayerPrefs.SetInt(best, score);
            audioPlay.PlayNewRecord();
            scoreText.color = colorControl.newRecord;
        }
    }

    public void SetBgTarget()
    {
        Color[] colors = { colorControl.red, colorControl.green, colorControl.blue, colorControl.yellow };
        // The integer Random.Range excludes its upper bound, giving an index from 0 to 3.
        initializeBoard.bgColor.BackgroundChange(colors[Random.Range(0, colors.Length)]);
    }

    public void AddScore(int num, bool playSound)
    {
        score += num;
        scoreText.text = score.ToString();
        if (playSound)
        {
            audioPlay.PlayScore();
        }
    }

    public void DecreaseScore(int num)
    {
        score -= num;
        scoreText.text = score.ToString();
    }

    public void SetLevelText(int level)
    {
        levelText.text = level.ToString();
    }

    public void SetMoveText(int moves)
    {
        moveText.text = moves.ToString();
    }

    public void SetSkillText()
    {
        // Both counts read as 0 when their keys were never saved.
        boomSkillText.text = PlayerPrefs.GetInt("SkillNum_Boom").ToString();
        freezeSkillText.text = PlayerPrefs.GetInt("SkillNum_Freeze").ToString();
    }
}
