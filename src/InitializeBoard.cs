/*
 * Builds the block grid for each level and swaps blocks when stored skills are spent. Start caches
 * the scene components, takes the cell size from the first block prefab's sprite, copies the three
 * level lists, then calls NextLevel. NextLevelCoroutine applies the level's settings, refills the
 * pool of free cells, waits for any camera shake to end, finds the top-left cell and starts
 * CreateBlock. CreateBlock draws distinct random cells for each skill type from that shared pool,
 * then fills the board row by row with skill, coin or normal blocks. nextLevelLock is set when a
 * build starts and cleared when it ends, so overlapping builds are refused.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InitializeBoard : MonoBehaviour
{
    /// <summary>
    /// Every block made here is appended: board cells, boom skills and freeze replacements. Nothing
    /// in this class removes entries.
    /// </summary>
    public List<GameObject> liveBlocks = new List<GameObject>();

    /// <summary>
    /// Normal block prefabs. Element 0's sprite width sets the cell size in Start, so the list must
    /// not be empty.
    /// </summary>
    public List<GameObject> Blocks = new List<GameObject>();
    /// <summary>
    /// Both board sizes are overwritten by SetLevelInfo at the start of every level.
    /// </summary>
    public int boardSizeCol;
    public int boardSizeRow;
    /// <summary>
    /// Sprite width in world units. With a width of 1.0, the gap is 0.25 and the step between cell
    /// centres is 1.25.
    /// </summary>
    float blockLength;
    float blockInterval;
    float blockAddSize;
    /// <summary>
    /// World position of the next cell to fill. SetStartPosition resets it and CreateBlock advances
    /// it.
    /// </summary>
    protected Vector2 currentPosition;
    /// <summary>
    /// One-based. LevelSet reads entry level-1, and the coroutine then increments it, so after the
    /// first board this holds 2.
    /// </summary>
    public int level = 1;
    public int moves;
    public int changeColorLevel;

    List<Level> levelArcadeList;
    List<Level> levelTimeList;
    List<Level> levelStrategyList;
    public GameObject nextLevelParticles;

    //Coin
    public GameObject[] coinBalls = new GameObject[4];
    /// <summary>
    /// A coin appears when Random.Range(0, (int)(1/coinRate)) returns 1. A rate of 0.1 gives 0..9,
    /// so one cell in ten. A rate above 0.5 gives Range(0,1), which always returns 0, so no coins
    /// appear.
    /// </summary>
    public float coinRate;

    /// <summary>
    /// False while a board is being built and true once every row is done.
    /// </summary>
    [HideInInspector]
    public bool canCheckBlock = false;
    /// <summary>
    /// Cleared mid-build, this stops all remaining cells from being placed.
    /// </summary>
    [HideInInspector]
    public bool canCreateBlock = true;
    [HideInInspector]
    public bool nextLevelLock = false;

    //Create Skill Position
    List<int[]> skillPosition;

    //Boom
    public GameObject[] colorBoom = new GameObject[4];
    public GameObject boomBlock;
    /// <summary>
    /// Replaced each level by the random count from SetLevelInfo.
    /// </summary>
    public int boomNum = 2;
    /// <summary>
    /// Skills of this type still to place on the current board. Each placement decrements it.
    /// </summary>
    int currentBoomNum;
    /// <summary>
    /// One row per skill, holding its board row and column.
    /// </summary>
    int[,] boomPosition;

    public GameObject freezeBlock;
    /// <summary>
    /// The freeze, arrow, blank, time and blackhole groups below follow the same count / remaining
    /// / position pattern as boom.
    /// </summary>
    public int freezeNum = 2;
    int currentFreezeNum;
    int[,] freezePosition;

    public GameObject[] arrowBalls = new GameObject[4];
    public int arrowNum = 2;
    int currentArrowNum;
    int[,] arrowPosition;

    public GameObject blankBlock;
    public int blankNum = 2;
    int currentBlankNum;
    int[,] blankPosition;

    public GameObject[] timeBalls = new GameObject[4];
    public int timeNum = 2;
    int currentTimeNum;
    int[,] timePosition;

    public GameObject blackhole;
    public int blackholeNum = 2;
    int currentBlackholeNum;
    int[,] blackholePosition;

    SceneControl sceneControl;
    Edge edge;
    AudioPlay audioPlay;
    CameraShake cameraShake;

    public Transform planeLeft;
    public Transform planeRight;

    DataRecord record;

    public BackgroundColor bgColor;

    /// <summary>
    /// Every lookup must be done before NextLevel, because the coroutine uses each cached reference
    /// at once.
    /// </summary>
    void Start()
    {
        audioPlay = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioPlay>();
        sceneControl = GetComponent<SceneControl>();
        record = GameObject.FindGameObjectWithTag("GameController").GetComponent<DataRecord>();
        edge = GameObject.FindGameObjectWithTag("Edge").GetComponent<Edge>();
        cameraShake = Camera.main.GetComponent<CameraShake>();
        // Only the x size is read, so blocks are treated as square.
        blockLength = Blocks[0].GetComponent<SpriteRenderer>().bounds.size.x;
        blockInterval = Blocks[0].GetComponent<SpriteRenderer>().bounds.size.x / 4;
        blockAddSize = blockLength + blockInterval;

        levelArcadeList = sceneControl.data.levelArcadeList;
        levelTimeList = sceneControl.data.levelTimeList;
        levelStrategyList = sceneControl.data.levelStrategyList;

        NextLevel();
    }

    public void NextLevel()
    {
        // StartCoroutine runs the coroutine up to its first yield, so the lock is already set when
        // this returns. Calls made during a build are ignored.
        if (!nextLevelLock)
        {
            StartCoroutine(NextLevelCoroutine());
        }
    }

    public IEnumerator NextLevelCoroutine()
    {
        //Lock Function
        nextLevelLock = true;

        // Level is still 1 for the very first board, so the celebration starts only from the
        // second board on.
        if(level > 1)
        {
            StartCoroutine(Congratulations());
        }

        // Reports the level number before it is incremented.
        SocialService.Achievement_ArcadeLevel(level);

        if(level == changeColorLevel)
        {
            bgColor.TurnToBlack();
        }

        LevelSet();
        // LevelSet has just set playTime, so the timer restarts at the new level's length.
        sceneControl.currentTime = sceneControl.playTime;

        if (sceneControl.levelType == LevelType.Time)
        {
            sceneControl.SetBgTarget();
            sceneControl.SetLevelText(level);
            sceneControl.bgm.ControlPitch(sceneControl.levelType);
        }

        // Must run after LevelSet so the pool matches the new board size.
        ResetSkillPosition();

        level++;
        
        // Polls once per frame until the shake flag clears.
        while (cameraShake.shakeCamera)
        {
            yield return null;
        }

        audioPlay.PlayButton();
        currentPosition = SetStartPosition();
        StartCoroutine(CreateBlock());
    }

    /// <summary>
    /// Lists every [row, col] cell; a 5×5 board gives 25 entries. CreateSkillPosition removes cells
    /// from this pool as it picks them.
    /// </summary>
    void ResetSkillPosition()
    {
        skillPosition = new List<int[]>();

        for(int i = 0; i < boardSizeRow; i++)
        {
            for(int j = 0; j < boardSizeCol; j++)
            {
                skillPosition.Add(new int[] { i, j });
            }
        }
    }

    /// <summary>
    /// Runs alongside the build. It shows particles at the top centre of the screen, moves the two
    /// planes to the left and right edges at mid-height, and destroys the particles after 5
    /// seconds.
    /// </summary>
    IEnumerator Congratulations()
    {
        audioPlay.PlayNext();
        //Display Particle When we Finish One Level
        GameObject particle = Instantiate(nextLevelParticles, Camera.main.ScreenToWorldPoint(new Vector2(Screen.width / 2f, Screen.height)), nextLevelParticles.transform.rotation);
        planeLeft.transform.position = Camera.main.ScreenToWorldPoint(new Vector2(0, Screen.height / 2));
        planeRight.transform.position = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height / 2));
        yield return new WaitForSeconds(5);
        Destroy(particle);
    }

    Vector2 SetStartPosition()
    {
        // The board spans n blocks and n-1 gaps. With 5 columns, a length of 1 and a gap of 0.25,
        // that is 5 + 4×0.25 = 6.25.
        float width = boardSizeCol * blockLength + (boardSizeCol - 1) * blockInterval;
        float height = boardSizeRow * blockLength + (boardSizeRow - 1) * blockInterval;
        float screenWidth = (Camera.main.WorldToScreenPoint(new Vector2(width, 0)) - Camera.main.WorldToScreenPoint(new Vector2(0, 0))).magnitude;
        // The height is measured along the x axis too, so both spans use the camera's horizontal
        // world-to-pixel scale.
        float screenHeight = (Camera.main.WorldToScreenPoint(new Vector2(height, 0)) - Camera.main.WorldToScreenPoint(new Vector2(0, 0))).magnitude;
        float oneBlockLength = (Camera.main.WorldToScreenPoint(new Vector2(blockLength, 0)) - Camera.main.WorldToScreenPoint(new Vector2(0, 0))).magnitude;

        // Centres the board on screen, then offsets by half a block. The result is the centre of
        // the top-left cell, since the y value is the board's top edge minus half a block.
        Vector2 point = new Vector2((Screen.width - screenWidth) * 0.5f + oneBlockLength * 0.5f, (Screen.height - screenHeight) * 0.5f + screenHeight - oneBlockLength * 0.5f);
        return Camera.main.ScreenToWorldPoint(point);
    }

    IEnumerator CreateBlock()
    {
        canCheckBlock = false;

        //Create Skill Blocks Position
        CreateBoomPosition();
        // Each call removes its picks from the shared pool, so two skills never share a cell. The
        // summed counts must not exceed rows×cols.
        CreateFreezePosition();
        CreateArrowPosition();
        CreateBlankPosition();
        CreateBlackholePosition();
        CreateTimePosition();

        // Applied after each row: x returns by a full row of steps and y drops one step. With 5
        // columns and a step of 1.25, that is (-6.25, -1.25).
        Vector2 add = new Vector2(-boardSizeCol * blockAddSize, -blockAddSize);

        for (int i = 0; i < boardSizeRow; i++)
        {
            for (int j = 0; j < boardSizeCol; j++)
            {
                // Only leaves the column loop, but every later row also breaks at once. The flags
                // are still reset at the end.
                if(!canCreateBlock)
                {
                    break;
                }

                // Waiting 0.01 s per cell makes the board fill in visibly, one cell at a time.
                yield return new WaitForSeconds(0.01f);

                GameObject newBlock = null;

                //Create it
                bool isSkill = false;

                // Tried in order: boom, freeze, arrow, blank, time, blackhole. Skill positions are
                // distinct, so at most one type matches a cell.
                if (currentBoomNum > 0)
                {
                    isSkill = InstantiateSkill(i, j, ref boomNum, ref currentBoomNum, ref boomPosition, ref newBlock, colorBoom[UnityEngine.Random.Range(0,colorBoom.Length)]);
                }

                if (!isSkill && currentFreezeNum > 0)
                {
                    isSkill = InstantiateSkill(i, j, ref freezeNum, ref currentFreezeNum, ref freezePosition, ref newBlock, freezeBlock);
                }

                if (!isSkill && currentArrowNum > 0)
                {
                    isSkill = InstantiateSkill(i, j, ref arrowNum, ref currentArrowNum, ref arrowPosition, ref newBlock, arrowBalls[UnityEngine.Random.Range(0, arrowBalls.Length)]);
                }
                
                if (!isSkill && currentBlankNum > 0)
                {
                    isSkill = InstantiateSkill(i, j, ref blankNum, ref currentBlankNum, ref blankPosition, ref newBlock, blankBlock);
                }

                if (!isSkill && currentTimeNum > 0)
                {
                    isSkill = InstantiateSkill(i, j, ref timeNum, ref currentTimeNum, ref timePosition, ref newBlock, timeBalls[UnityEngine.Random.Range(0, timeBalls.Length)]);
                }

                if (!isSkill && currentBlackholeNum > 0)
                {
                    isSkill = InstantiateSkill(i, j, ref blackholeNum, ref currentBlackholeNum, ref blackholePosition, ref newBlock, blackhole);
                }

                if (!isSkill)
                {
                    // Normal and coin cells are only reached when no skill claimed the cell.
                    int rate = UnityEngine.Random.Range(0, (int)(1 / coinRate));
                    if (rate == 1)
                    {
                        newBlock = Instantiate(coinBalls[UnityEngine.Random.Range(0, coinBalls.Length)], currentPosition, Quaternion.identity);
                    }
                    else
                    {
                        newBlock = Instantiate(Blocks[UnityEngine.Random.Range(0, Blocks.Count)], currentPosition, Quaternion.identity);
                    }
                }
                liveBlocks.Add(newBlock);
                // Flattens the new block's z to 0.
                SetBlockPosition(newBlock);

                // Moves one step right along the current row.
                currentPosition.x += blockAddSize;
            }
            currentPosition += add;
        }
        canCheckBlock = true;
        // Unlocks NextLevel only after the whole board exists.
        nextLevelLock = false;
    }

    /// <summary>
    /// Scans all skillNum stored positions for (i, j). On a match it instantiates target at
    /// currentPosition and decrements the remaining count. The skill-count and position arguments
    /// are only read here.
    /// </summary>
    bool InstantiateSkill(int i, int j, ref int skillNum, ref int currentNum, ref int[,] skillPostion, ref GameObject newBlock, GameObject target)
    {
        bool canInstantiateSKill = false;

        for (int n = 0; n < skillNum; n++)
        {
            if (i == skillPostion[n, 0] && j == skillPostion[n, 1])
            {
                canInstantiateSKill = true;
                newBlock = Instantiate(target, currentPosition, Quaternion.identity);
                currentNum -= 1;
            }
        }

        return canInstantiateSKill;
    }

    void SetBlockPosition(GameObject newBlock)
    {
        // The two-argument Vector3 constructor sets z to 0, keeping every block on one plane.
        newBlock.transform.position = new Vector3(newBlock.transform.position.x, newBlock.transform.position.y);
    }

    void CreateSkillPosition(ref int currentNum,int targetNum ,ref int[,] positions)
    {
        // With a count of 0 the old positions and remaining count are left unchanged.
        if(targetNum == 0)
        {
            return;
        }
        currentNum = targetNum;

        positions = new int[targetNum, 2];

        for (int i = 0; i < targetNum; i++)
        {
            // Picks a random free cell and then removes it, so the picks are distinct. For
            // example, 2 picks from 25 cells leave 23 cells in the pool.
            int[] position = skillPosition[UnityEngine.Random.Range(0, skillPosition.Count)];
            positions[i, 0] = position[0];
            positions[i, 1] = position[1];

            //Delete position
            skillPosition.Remove(position);
        }
    }

    void CreateBoomPosition()
    {
        CreateSkillPosition(ref currentBoomNum, boomNum, ref boomPosition);
    }

    void CreateArrowPosition()
    {
        CreateSkillPosition(ref currentArrowNum, arrowNum, ref arrowPosition);
    }

    void CreateFreezePosition()
    {
        CreateSkillPosition(ref currentFreezeNum, freezeNum, ref freezePosition);
    }

    void CreateBlankPosition()
    {
        CreateSkillPosition(ref currentBlankNum, blankNum, ref blankPosition);
    }

    void CreateTimePosition()
    {
        CreateSkillPosition(ref currentTimeNum, timeNum, ref timePosition);
    }

    void CreateBlackholePosition()
    {
        CreateSkillPosition(ref currentBlackholeNum, blackholeNum, ref blackholePosition);
    }

    //Create SkillBoom
    public void CreateSkillBoom()
    {
        // Spends one stored boom skill. PlayerPrefs returns 0 for a missing key, so nothing
        // happens until one has been stored.
        if (PlayerPrefs.GetInt("SkillNum_Boom") <= 0)
        {
            return;
        }

        PlayerPrefs.SetInt("SkillNum_Boom", PlayerPrefs.GetInt("SkillNum_Boom") - 1);

        // Picks a random normal ball, so record.normalBallsList must not be empty. A boom block
        // then takes its place.
        GameObject target = record.normalBallsList[UnityEngine.Random.Range(0, record.normalBallsList.Count)];
        Vector3 targetPosition = target.transform.position;
        GameObject newSkillBoom = Instantiate(boomBlock, targetPosition, target.transform.rotation);
        liveBlocks.Add(newSkillBoom);
        SetBlockPosition(newSkillBoom);

        sceneControl.addBoomNum--;
        sceneControl.SetSkillText();

        BlockInfo targetScript = target.GetComponent<BlockInfo>();
        // The original is removed without detection, and one point is taken from the score for the
        // swap.
        targetScript.DestroyBlockNoDetect();
        sceneControl.DecreaseScore(1);
    }

    //Destroy Freeze
    public void DeleteFreeze()
    {
        // Spends one stored freeze skill and turns every frozen ball into a random normal block in
        // the same place.
        if (PlayerPrefs.GetInt("SkillNum_Freeze") <= 0)
        {
            return;
        }

        PlayerPrefs.SetInt("SkillNum_Freeze", PlayerPrefs.GetInt("SkillNum_Freeze") - 1);

        // ToArray copies the list, so the loop does not depend on any change to freezeBallsList
        // while blocks are destroyed.
        GameObject[] targets = record.freezeBallsList.ToArray();
        for (int i = 0; i < targets.Length;i++)
        {
            Vector3 targetPosition = targets[i].transform.position;
            FreezeBlockInfo targetScript = targets[i].GetComponent<FreezeBlockInfo>();
            targetScript.DestroyBlock();
            sceneControl.DecreaseScore(1);
            GameObject newBlock = Instantiate(Blocks[UnityEngine.Random.Range(0, Blocks.Count)], targetPosition, targets[i].transform.rotation);
            liveBlocks.Add(newBlock);
            SetBlockPosition(newBlock);

            sceneControl.SetSkillText();
        }

        // Decremented once per use, not once per block.
        sceneControl.deleteFreezeNum--;
    }

    void LevelSet()
    {
        // List index for this level. Past the end of a list, its last entry is reused: with 10
        // arcade entries, level 12 uses index 9. Each list must not be empty.
        int aim = level - 1;
        int lastLevel = 0;
        switch (sceneControl.levelType)
        {
            case LevelType.Time:
                lastLevel = levelTimeList.Count - 1;
                if (aim < levelTimeList.Count)
                {
                    // Time mode has a fixed 60 s, a 5×5 board and no blackholes.
                    SetLevelInfo(60, levelTimeList[aim].edgeMoveSpeed, 5, 5, levelTimeList[aim].boomRate, levelTimeList[aim].freezeNum, levelTimeList[aim].arrowNum, levelTimeList[aim].boomMax, levelTimeList[aim].blankNum, levelTimeList[aim].timeNum, 0);
                }
                else
                {
                    SetLevelInfo(60, levelTimeList[lastLevel].edgeMoveSpeed, 5, 5, levelTimeList[lastLevel].boomRate, levelTimeList[lastLevel].freezeNum, levelTimeList[lastLevel].arrowNum, levelTimeList[lastLevel].boomMax, levelTimeList[lastLevel].blankNum, levelTimeList[lastLevel].timeNum, 0);
                }
                break;
            case LevelType.Strategy:
                lastLevel = levelStrategyList.Count - 1;
                if (aim < levelStrategyList.Count)
                {
                    // Strategy mode has no time, an edge speed of 0.2, a 6×6 board, no booms and
                    // no time skills.
                    SetLevelInfo(0, 0.2f, 6, 6, 0, levelStrategyList[aim].freezeNum, levelStrategyList[aim].arrowNum, 0, levelStrategyList[aim].blankNum, 0, levelStrategyList[aim].blackNum);
                }
                else
                {
                    SetLevelInfo(0, 0.2f, 6, 6, 0, levelStrategyList[lastLevel].freezeNum, levelStrategyList[lastLevel].arrowNum, 0, levelStrategyList[lastLevel].blankNum, 0, levelStrategyList[lastLevel].blackNum);
                }
                break;
            case LevelType.Arcade:
                lastLevel = levelArcadeList.Count - 1;
                if (aim < levelArcadeList.Count)
                {
                    // Arcade mode takes time and board size from the list, with no time or
                    // blackhole skills.
                    SetLevelInfo(levelArcadeList[aim].time, levelArcadeList[aim].edgeMoveSpeed, levelArcadeList[aim].col, levelArcadeList[aim].row, levelArcadeList[aim].boomRate, levelArcadeList[aim].freezeNum, levelArcadeList[aim].arrowNum, levelArcadeList[aim].boomMax, levelArcadeList[aim].blankNum, 0, 0);
                }
                else
                {
                    SetLevelInfo(levelArcadeList[lastLevel].time, levelArcadeList[lastLevel].edgeMoveSpeed, levelArcadeList[lastLevel].col, levelArcadeList[lastLevel].row, levelArcadeList[lastLevel].boomRate, levelArcadeList[lastLevel].freezeNum, levelArcadeList[lastLevel].arrowNum, levelArcadeList[lastLevel].boomMax, levelArcadeList[lastLevel].blankNum, 0, 0);
                }
                break;
        }
    }

    void SetLevelInfo(float time, float edgeMoveSpeed ,int col, int row, float boomRate, int freezeNum, int arrowNum, int boomMax, int blankNum, int timeNum, int blackNum)
    {
        sceneControl.playTime = time;
        boardSizeCol = col;
        boardSizeRow = row;
        edge.edgeMoveSpeed = edgeMoveSpeed;

        // The boom count rolls Random.Range(0, (int)(1/boomRate)) and keeps the roll only when it
        // is between 1 and boomMax. For example, a rate of 0.25 rolls 0..3; with boomMax 2, rolls
        // of 1 or 2 are kept and 0 or 3 give 0. A rate of 0 always gives 0.
        int rate = 0;
        if (boomRate != 0)
        {
            rate = UnityEngine.Random.Range(0, (int)(1 / boomRate));
        }

        if (rate != 0 && rate <= boomMax)
        {
            this.boomNum = rate;
        }
        else
        {
            this.boomNum = 0;
        }

        this.freezeNum = freezeNum;
        this.arrowNum = arrowNum;
        this.blankNum = blankNum;
        this.timeNum = timeNum;
        this.blackholeNum = blackNum;
    }
}
