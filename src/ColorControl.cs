/*
 * Sets the colours for the four ball colours and paints them onto scene objects and particle
 * prefabs at startup. Awake reads the level type from the LoadData component on the prefab loaded
 * from Resources as Data. For Strategy or Time levels it replaces the inspector colours with that
 * mode's array entries, and it also caches the block info components. Start runs after Awake, so
 * the painting uses any replaced colours. For each colour in turn, Start writes the primary shade
 * to block, coin, circle, boom and line renderers and to particle start colours, and the light
 * shade to the time block's child circles.
 */
using UnityEngine;

public class ColorControl : MonoBehaviour
{
    [Header("原色，可用來改變 ball 的顏色")]
    public Color red;
    public Color green;
    public Color blue;
    public Color yellow;
    [Header("亮色，可用來改變 time block 的 ball 的顏色")]
    public Color lightRed;
    public Color lightGreen; 
    public Color lightBlue;
    public Color lightYellow;
    [Header("背景顏色，可調亮度")]
    public Color bgRed;
    public Color bgGreen;
    public Color bgBlue;
    public Color bgYellow;
    public Color bgGrey;
    public Color grey;
    public Color newRecord;
    [Header("策略模式設定 0 : red, 1 : green, 2 : blue, 3 : yellow,")]
    public Color[] strategyColors;
    [Header("時間模式設定 0 : red, 1 : green, 2 : blue, 3 : yellow, 4 ~ 7 : time ball color, 8 ~ 11 : background color")]
    public Color[] extremeColors;

    [Header("block 的 Sprite")]
    public SpriteRenderer blockRed;
    public SpriteRenderer blockBlue;
    public SpriteRenderer blockGreen;
    public SpriteRenderer blockYellow;
    public SpriteRenderer timeRed;
    public SpriteRenderer timeBlue;
    public SpriteRenderer timeGreen;
    public SpriteRenderer timeYellow;
    public SpriteRenderer circleRed;
    public SpriteRenderer circleBlue;
    public SpriteRenderer circleGreen;
    public SpriteRenderer circleYellow;
    public SpriteRenderer coinRed;
    public SpriteRenderer coinBlue;
    public SpriteRenderer coinGreen;
    public SpriteRenderer coinYellow;
    public SpriteRenderer circleCoinRed;
    public SpriteRenderer circleCoinBlue;
    public SpriteRenderer circleCoinGreen;
    public SpriteRenderer circleCoinYellow;
    /// <summary>
    /// Boom blocks are coloured through their blockColor field and through both their Circle and
    /// Circle (1) children.
    /// </summary>
    public BoomBlockInfo boomRed;
    public BoomBlockInfo boomBlue;
    public BoomBlockInfo boomGreen;
    public BoomBlockInfo boomYellow;
    public LineRenderer lineRed;
    public LineRenderer lineBlue;
    public LineRenderer lineGreen;
    public LineRenderer lineYellow;

    [Header("particle 的 prefab")]
    public GameObject particleRed;
    public GameObject particleBlue;
    public GameObject particleGreen;
    public GameObject particleYellow;
    public GameObject particleRed2;
    public GameObject particleBlue2;
    public GameObject particleGreen2;
    public GameObject particleYellow2;


    /// <summary>
    /// Cached from the block renderers in Awake so that Start can write each blockColor directly.
    /// </summary>
    private BlockInfo blockRedNormal;
    private BlockInfo blockBlueNormal;
    private BlockInfo blockGreenNormal;
    private BlockInfo blockYellowNormal;

    private TimeBlockInfo blockRedTime;
    private TimeBlockInfo blockBlueTime;
    private TimeBlockInfo blockGreenTime;
    private TimeBlockInfo blockYellowTime;
    private CoinBlockInfo blockRedCoin;
    private CoinBlockInfo blockBlueCoin;
    private CoinBlockInfo blockGreenCoin;
    private CoinBlockInfo blockYellowCoin;

    void Awake()
    {
        // Needs a prefab named Data with a LoadData component in a Resources folder; if none is
        // found, d is null and the next line throws.
        GameObject d = Resources.Load("Data", typeof(GameObject)) as GameObject;
        LevelType levelType = d.GetComponent<LoadData>().levelType;
        // Levels that are neither Strategy nor Time keep the colours set in the inspector.
        if (levelType == LevelType.Strategy)
        {
            StrategyColor();
        }

        if (levelType == LevelType.Time)
        {
            ExtremeColor();
        }

        // Each renderer must have the matching info component on the same object, or the field
        // stays null and Start throws when it sets blockColor.
        blockRedNormal = blockRed.GetComponent<BlockInfo>();
        blockGreenNormal = blockGreen.GetComponent<BlockInfo>();
        blockBlueNormal = blockBlue.GetComponent<BlockInfo>();
        blockYellowNormal = blockYellow.GetComponent<BlockInfo>();

        blockRedTime = timeRed.GetComponent<TimeBlockInfo>();
        blockGreenTime = timeGreen.GetComponent<TimeBlockInfo>();
        blockBlueTime = timeBlue.GetComponent<TimeBlockInfo>();
        blockYellowTime = timeYellow.GetComponent<TimeBlockInfo>();
        blockRedCoin = coinRed.GetComponent<CoinBlockInfo>();
        blockGreenCoin = coinGreen.GetComponent<CoinBlockInfo>();
        blockBlueCoin = coinBlue.GetComponent<CoinBlockInfo>();
        blockYellowCoin = coinYellow.GetComponent<CoinBlockInfo>();
    }

    void Start()
    {
        // MinMaxGradient is a struct, so assigning it to a start colour copies the current colour;
        // reusing this one variable for the next colour leaves particles already set unchanged.
        ParticleSystem.MinMaxGradient gradient;
        gradient = new ParticleSystem.MinMaxGradient();
        // Color mode makes the particles use the single colour stored in gradient.color.
        gradient.mode = ParticleSystemGradientMode.Color;
        Color color;

        color = red;
        boomRed.transform.FindChild("Circle (1)").GetComponent<SpriteRenderer>().color = color;
        boomRed.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        boomRed.blockColor = color;
        lineRed.endColor = color;
        lineRed.startColor = color;
        circleRed.color = color;
        blockRed.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        coinRed.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        coinRed.color = color;
        blockRed.color = color;
        blockRedNormal.blockColor = color;
        blockRedCoin.blockColor = color;
        blockRedTime.blockColor = color;
        timeRed.color = color;
        circleCoinRed.color = color;
        // The gradient takes the primary colour before color switches to the light shade, so the
        // particles use the primary shade.
        gradient.color = color;
        // From here on, color holds the light shade, which is used only for the time block's two
        // child circles.
        color = lightRed;
        timeRed.transform.FindChild("Circle (1)").GetComponent<SpriteRenderer>().color = color;
        timeRed.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        // main is a struct copy of the module, but its setters write through to the particle
        // system, so setting startColor on the local value changes the prefab's particles.
        var main = particleRed.GetComponent<ParticleSystem>().main;
        var main2 = particleRed2.GetComponent<ParticleSystem>().main;
        main2.startColor = gradient;
        main.startColor = gradient;


        // Blue, green and yellow repeat the red sequence with their own fields; main and main2 are
        // reassigned here rather than declared again.
        color = blue;
        boomBlue.transform.FindChild("Circle (1)").GetComponent<SpriteRenderer>().color = color;
        boomBlue.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        boomBlue.blockColor = color;
        lineBlue.endColor = color;
        lineBlue.startColor = color;
        circleBlue.color = color;
        blockBlue.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        coinBlue.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        coinBlue.color = color;
        blockBlue.color = color;
        blockBlueNormal.blockColor = color;
        blockBlueCoin.blockColor = color;
        blockBlueTime.blockColor = color;
        timeBlue.color = color;
        circleCoinBlue.color = color;
        gradient.color = color;
        color = lightBlue;
        timeBlue.transform.FindChild("Circle (1)").GetComponent<SpriteRenderer>().color = color;
        timeBlue.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        main = particleBlue.GetComponent<ParticleSystem>().main;
        main2 = particleBlue2.GetComponent<ParticleSystem>().main;
        main2.startColor = gradient;
        main.startColor = gradient;

        color = green;
        boomGreen.transform.FindChild("Circle (1)").GetComponent<SpriteRenderer>().color = color;
        boomGreen.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        boomGreen.blockColor = color;
        lineGreen.endColor = color;
        lineGreen.startColor = color;
        circleGreen.color = color;
        blockGreen.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        coinGreen.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        coinGreen.color = color;
        blockGreen.color = color;
        blockGreenNormal.blockColor = color;
        blockGreenCoin.blockColor = color;
        blockGreenTime.blockColor = color;
        timeGreen.color = color;
        circleCoinGreen.color = color;
        gradient.color = color;
        color = lightGreen;
        timeGreen.transform.FindChild("Circle (1)").GetComponent<SpriteRenderer>().color = color;
        timeGreen.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        main = particleGreen.GetComponent<ParticleSystem>().main;
        main2 = particleGreen2.GetComponent<ParticleSystem>().main;
        main2.startColor = gradient;
        main.startColor = gradient;

        color = yellow;
        boomYellow.transform.FindChild("Circle (1)").GetComponent<SpriteRenderer>().color = color;
        boomYellow.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        boomYellow.blockColor = color;
        lineYellow.endColor = color;
        lineYellow.startColor = color;
        circleYellow.color = color;
        blockYellow.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        coinYellow.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        coinYellow.color = color;
        blockYellow.color = color;
        blockYellowNormal.blockColor = color;
        blockYellowCoin.blockColor = color;
        blockYellowTime.blockColor = color;
        timeYellow.color = color;
        circleCoinYellow.color = color;
        gradient.color = color;
        color = lightYellow;
        timeYellow.transform.FindChild("Circle (1)").GetComponent<SpriteRenderer>().color = color;
        timeYellow.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = color;
        main = particleYellow.GetComponent<ParticleSystem>().main;
        main2 = particleYellow2.GetComponent<ParticleSystem>().main;
        main2.startColor = gradient;
        main.startColor = gradient;
    }

    /// <summary>
    /// Overwrites only the four primary colours, while the light and background colours keep their
    /// inspector values. Awake calls it before Start paints anything.
    /// </summary>
    void StrategyColor()
    {
        red = strategyColors[0];
        green = strategyColors[1];
        blue = strategyColors[2];
        yellow = strategyColors[3];

    }

    /// <summary>
    /// Overwrites the primary, light and background colours from the twelve-entry array; grey,
    /// bgGrey and newRecord keep their inspector values.
    /// </summary>
    void ExtremeColor()
    {
        red = extremeColors[0];
        green = extremeColors[1];
        blue = extremeColors[2];
        yellow = extremeColors[3];

        lightRed = extremeColors[4];
        lightGreen = extremeColors[5];
        lightBlue = extremeColors[6];
        lightYellow = extremeColors[7];

        bgRed = extremeColors[8];
        bgGreen = extremeColors[9];
        bgBlue = extremeColors[10];
        bgYellow = extremeColors[11];
    }
}
