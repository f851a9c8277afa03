/*
 * Holds game-wide settings on the Data prefab: the current level type, which ColorControl reads to
 * pick colours, the frame rate, one level list per mode, and the skill text entries. Awake runs
 * LoadLevel, LoadText and CreatePrefab in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadData : MonoBehaviour
{
    public LevelType levelType;
    public int frameRate;   //控制遊戲幀、擬速度
    [Header("街機模式關卡設計")]
    public List<Level> levelArcadeList = new List<Level>();    //關卡陣列
    [Header("時間挑戰模式關卡設計")]
    public List<Level> levelTimeList = new List<Level>();
    [Header("策略挑戰模式關卡設計")]
    public List<Level> levelStrategyList = new List<Level>();
    [Header("Skill 說明文章")]
    public List<TextData> textList = new List<TextData>();
    public bool music = true;
    public bool sound = true;

    void Awake()
    {
        LoadLevel();
        LoadText();
        CreatePrefab();
    }

    void LoadLevel()
    { 
    }

    void LoadText()
    {
    }

    void CreatePrefab()
    {
    }
}

[System.Serializable]
public class TextData
{
    public string[] texts;
}
