/*
 * Serializable settings for one level, shared by the three game modes. Each setter fills only the
 * fields its mode uses and leaves the rest untouched. Arcade sets everything except timeNum and
 * blackNum. Time mode adds timeNum but skips time, col, row and blackNum. Strategy sets only the
 * level number and the freeze, arrow, blank and black counts.
 */
using UnityEngine;

[System.Serializable]
public class Level
{
    public int level;   //關卡數
    public float time;  //遊戲時間
    public int col;     //行數
    public int row;     //列數
    public float boomRate;  //爆炸球出現機率
    public int freezeNum;   //冰球數目上限
    public float edgeMoveSpeed; //外框移動速度
    public int arrowNum;    //箭頭球數目上限
    public int boomMax; //爆炸球數目上限
    public int blankNum;    //空球數目上限
    /// <summary>
    /// Only SetLevelTimeValue writes timeNum, and only SetLevelStrategyValue writes blackNum.
    /// </summary>
    public int timeNum;
    public int blackNum;

    public void SetLevelArcadeValue(int level, float time, float edgeMoveSpeed, int col, int row, float boomRate, int freezeNum, int arrowNum, int boomMax, int blankNum)
    {
        this.level = level;
        this.time = time;
        this.edgeMoveSpeed = edgeMoveSpeed;
        this.col = col;
        this.row = row;
        this.boomRate = boomRate;
        this.freezeNum = freezeNum;
        this.arrowNum = arrowNum;
        this.boomMax = boomMax;
        this.blankNum = blankNum;
    }

    public void SetLevelTimeValue(int level, float edgeMoveSpeed, float boomRate, int freezeNum, int arrowNum, int boomMax, int blankNum, int timeNum)
    {
        this.level = level;
        this.edgeMoveSpeed = edgeMoveSpeed;
        this.boomRate = boomRate;
        this.freezeNum = freezeNum;
        this.arrowNum = arrowNum;
        this.boomMax = boomMax;
        this.blankNum = blankNum;
        this.timeNum = timeNum;
    }

    public void SetLevelStrategyValue(int level, int freezeNum, int arrowNum, int blankNum, int blackNum)
    {
        this.level = level;
        this.freezeNum = freezeNum;
        this.arrowNum = arrowNum;
        this.blankNum = blankNum;
        this.blackNum = blackNum;
    }
}
