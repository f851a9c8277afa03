/*
 * Tracks a running combo count of cleared balls, shows it as text and on two fill rings, and turns
 * large combos into score. Callers feed counts through StartCombo. In Strategy levels the count
 * goes through StartCombo_Move, where a single-ball clear ends the combo. Other levels end the
 * combo through ComboCoroutine once waitTime seconds pass without a new clear. ComboCircle maps
 * the count onto the first ring up to highScore1 and onto the second ring up to highScore2.
 * EndCombo records the best combo, then either plays the finish animation or runs ComboToScore,
 * which clears comboNum after scoring.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Combo update is in here
/// </summary>
public class Combo : MonoBehaviour
{
    [Header("Combo 時間，時間一超過，Combo 結算")]
    public float waitTime;
    public Animator anim;
    public Text comboText;

    /// <summary>
    /// Zero means no combo is running; both StartCombo methods use it to choose between starting
    /// and adding.
    /// </summary>
    private int comboNum;
    private float currentTime;
    private SceneControl sceneControl;
    private InitializeBoard initializeBoard;
    private AudioPlay audioPlay;

    [Header("第一個高 Combo 點")]
    public int highScore1;
    [Header("第二個高 Combo 點")]
    public int highScore2;
    [Header("Combo 圓餅狀圖")]
    public Image comboCircle;
    [Header("第二層 Combo 圓餅狀圖")]
    public Image comboCircle2;
    /// <summary>
    /// Shared by every ComboCircleChange run. Each new run bumps it, so any older run on either
    /// ring stops at its next frame.
    /// </summary>
    private int circleChangeID;
    [Header("達到第二高 Combo 點的顏色")]
    public Color highCombo;
    /// <summary>
    /// Ring colour captured in Start; EndCombo puts it back after highCombo has replaced it.
    /// </summary>
    private Color origin;

    // Use this for initialization
    void Start()
    {
        sceneControl = GetComponent<SceneControl>();
        initializeBoard = GetComponent<InitializeBoard>();
        audioPlay = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioPlay>();
        origin = comboCircle2.color;
    }

    /// <summary>
    /// 開始計算 Combo
    /// </summary>
    /// <param name="num">連鎖消除球的數量</param>
    public void StartCombo(int num)
    {
        // Strategy levels never start the timeout, so their combos end on a single-ball clear
        // instead.
        if (sceneControl.levelType == LevelType.Strategy)
        {
            // A single-ball clear also refreshes the move text from the board's move count before
            // the combo logic runs.
            if (num == 1)
            {
                sceneControl.SetMoveText(initializeBoard.moves);
            }
            StartCombo_Move(num);
            return;
        }

        // A new combo needs more than one ball. With num 1, comboNum goes back to 0 and the method
        // returns; with num 3, the combo starts at 3, plays ComboStart and starts the timeout.
        if (comboNum == 0)
        {
            comboNum += num;
            if (comboNum > 1)
            {
                anim.Play("ComboStart");
                audioPlay.AddComboNum();
            }
            else
            {
                comboNum = 0;
                return;
            }
            SetComboText();
            currentTime = Time.time;
            StartCoroutine(ComboCoroutine());
        }
        else
        {
            // Inside a running combo every clear counts and resets the timer, but only multi-ball
            // clears raise the audio combo count.
            if (num > 1)
            {
                audioPlay.AddComboNum();
            }
            comboNum += num;
            SetComboText();
            anim.Play("ComboAdd");
            currentTime = Time.time; //因為新增了新氣泡，Combo 計時歸零
        }
        ComboCircle(num);
    }

    public void StartCombo_Move(int num)
    {
        if (comboNum == 0)
        {
            comboNum += num;
            if (comboNum > 1)
            {
                anim.Play("ComboStart");
                audioPlay.AddComboNum();
            }
            else
            {
                comboNum = 0;
                return;
            }
            SetComboText();
        }
        else
        {
            // A single-ball clear during a combo ends it and is not added to the count.
            if (num == 1)
            {
                EndCombo();
                return;
            }
            audioPlay.AddComboNum();
            comboNum += num;
            SetComboText();
            anim.Play("ComboAdd");
        }
        ComboCircle(num);
    }

    /// <summary>
    /// Combo 是有動畫的，圓餅狀圖代表距離達到新 Combo 高點的距離
    /// </summary>
    private void ComboCircle(int num)
    {
        // Example with highScore1 10 and highScore2 20: a count of 6 fills the first ring to 0.6.
        // Going from 9 to 13 fires ComboH1 because 9 was below 10, sets the first ring full and
        // moves the second ring to 0.3.
        if (comboNum <= highScore1)
        {
            StartCoroutine(ComboCircleChange(comboCircle, (float)comboNum / highScore1));
            comboText.color = comboCircle.color;
            if (comboNum == highScore1)
            {
                anim.SetTrigger("ComboH1"); 
                audioPlay.PlayComboUp();
            }
        }
        else if (comboNum <= highScore2)
        {
            if (comboNum - num < highScore1)
            {
                anim.SetTrigger("ComboH1");
            }
            if (comboNum == highScore2)
            {
                anim.SetTrigger("ComboH2");
                audioPlay.PlayComboUp();
            }
            comboCircle.fillAmount = 1;
            StartCoroutine(ComboCircleChange(comboCircle2, (float)(comboNum - highScore1) / (highScore2 - highScore1)));
            comboText.color = comboCircle2.color;
        }
        else
        {
            if (comboNum - num < highScore2)
            {
                anim.SetTrigger("ComboH2");
            }
            // Past highScore2 the second ring stays full, and ComboH2 fires only on the clear that
            // crosses it.
            StartCoroutine(ComboCircleChange(comboCircle2, 1));
            comboText.color = comboCircle2.color;
        }
        
        if (comboNum >= highScore2)
        {
            // From highScore2 on the ring and text take the highCombo colour; EndCombo puts the
            // ring colour back.
            comboText.color = comboCircle2.color = highCombo;
        }
    }

    IEnumerator ComboCircleChange(Image circle, float target)
    {
        float startTime = Time.time;
        circleChangeID++;
        int id = circleChangeID;
        // Lerp clamps its factor, so after one second fillAmount equals target exactly and the
        // loop ends. The id check stops the loop earlier if another change has started.
        while (circle.fillAmount != target && id == circleChangeID)
        {
            circle.fillAmount = Mathf.Lerp(circle.fillAmount, target, Time.time - startTime);
            yield return null;
        }
    }

    void SetComboText()
    {
        comboText.text = comboNum.ToString();
    }

    /// <summary>
    /// Combo 結算
    /// </summary>
    public void EndCombo()
    {
        SocialService.Achievement_Combo(comboNum);
        comboCircle2.color = origin;
        // The best combo is recorded before either branch below clears comboNum.
        if (comboNum > sceneControl.highestCombo)
            sceneControl.highestCombo = comboNum;
        // A combo of at least highScore1 keeps comboNum until ComboToScore has scored it. A
        // smaller combo above one is cleared at once and scores nothing.
        if (comboNum >= highScore1)
        {
            StartCoroutine(ComboToScore());
        }
        else if (comboNum > 1)
        {
            anim.Play("ComboFinish");
            comboNum = 0;
        }

        audioPlay.ResetComboNum();
        StartCoroutine(ComboCircleChange(comboCircle, 0));
        comboCircle2.fillAmount = 0;
    }

    /// <summary>
    /// 計算 Combo 時間
    /// </summary>
    IEnumerator ComboCoroutine()
    {
        // The deadline moves each time StartCombo refreshes currentTime, and comboNum dropping to
        // zero also ends the wait.
        while (Time.time < currentTime + waitTime)
        {
            if (comboNum == 0)
            {
                break;
            }
            yield return null;
        }
        EndCombo();
    }

    IEnumerator ComboToScore()
    {
        anim.Play("ComboScore");
        // The animator takes the new state at its next update, so the first check waits a frame.
        yield return null;
        while(true)
        {
            // Waits until the ComboScore state has played through or been left before scoring, so
            // points arrive after the animation.
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
            if(!info.IsName("ComboScore") || info.normalizedTime >= 1)
            {
                //達到第二高 Combo 點，額外加上 Combo 數字 × 2
                if (comboNum >= highScore2)
                {
                    // Example with highScore2 20 and a combo of 25: 50 is added here and 25 below,
                    // for 75 in total.
                    sceneControl.AddScore(comboNum * 2, true);
                }

                //第一組 Combo
                sceneControl.AddScore(comboNum, true);
                comboNum = 0;
                break;
            }
            yield return null;
        }
    }
}
