/*
 * Keeps running counts of each ball type on the board, holds object lists for normal, freeze and
 * black hole balls, and seeds the stored skill counts. Each Set method adds i to its counter. The
 * add flag only chooses whether the object joins or leaves its list, so i carries the sign.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataRecord : MonoBehaviour
{
    public int normalBalls;
    public int boomBalls;
    public int freezeBalls;
    public int arrowBalls;
    public int blankBalls;
    public int blackholeBalls;
    public int destroy;
    public int addCoin;
    public int canUseSkillNum;
    public List<GameObject> normalBallsList = new List<GameObject>();
    public List<GameObject> freezeBallsList = new List<GameObject>();
    public List<GameObject> blackholeList = new List<GameObject>();


    public void SetNormalBalls(bool add, int i, GameObject g)
    {
        if (add)
        {
            normalBallsList.Add(g);
        }
        else
        {
            normalBallsList.Remove(g);
        }
        normalBalls += i;
    }

    public void SetFreezeBalls(bool add, int i, GameObject g)
    {
        if (add)
        {
            freezeBallsList.Add(g);
        }
        else
        {
            freezeBallsList.Remove(g);
        }
        freezeBalls += i;
    }

    public void SetBoom(bool add, int i)
    {
        boomBalls += i;
    }

    public void SetArrow(bool add, int i)
    {
        arrowBalls += i;
    }

    public void SetBlackhole(bool add, int i, GameObject g)
    {
        if (add)
        {
            blackholeList.Add(g);
        }
        else
        {
            blackholeList.Remove(g);
        }
        // Runs after the list has changed, and sets the object's index to the list's last
        // position.
        g.GetComponent<BlackholeInfo>().index = blackholeList.Count - 1;
        blackholeBalls += i;
    }

    public void SetBlank(bool add, int i)
    {
        blankBalls += i;
    }

    /// <summary>
    /// Writes only missing keys, so counts already stored in PlayerPrefs survive. For example, with
    /// canUseSkillNum 3, the first run stores 3 under SkillNum_Boom, SkillNum_Time, SkillNum_Freeze
    /// and SkillNum_Step.
    /// </summary>
    public void InitialSkillNum()
    {
        string[] skill = { "Boom", "Time", "Freeze", "Step" };
        for (int i = 0; i < skill.Length; i++)
        {
            if (!PlayerPrefs.HasKey("SkillNum_" + skill[i]))
            {
                PlayerPrefs.SetInt("SkillNum_" + skill[i], canUseSkillNum);
            }
        }
    }
}
