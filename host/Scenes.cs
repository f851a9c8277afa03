/*
 * Builds each scene in code with the objects, components and inspector values the game scripts
 * look up at run time. Register maps the names Logo, Menu and Level to builder methods for
 * Engine.LoadScene. Each builder creates objects through Obj, wires component fields directly and
 * passes prefabs to Engine.MakeAsset through Asset. Level fills InitializeBoard with piece prefabs
 * made by Piece and Pieces, then ColorControl with the palette and with per-colour objects picked
 * by Four. Names and tags set here, such as GameController, Audio, Edge, MainCamera, Background
 * and MusicToggle, are what other code finds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Logo, Menu and Level scenes as the editor holds them: their objects, components, inspector
/// values and prefabs.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The base palette; Level copies it into ColorControl and derives the light and background
    /// shades from it.
    /// </summary>
    static readonly Color red = new Color(0.9f, 0.25f, 0.25f), green = new Color(0.3f, 0.8f, 0.35f);
    static readonly Color blue = new Color(0.25f, 0.5f, 0.95f), yellow = new Color(0.95f, 0.85f, 0.25f);

    /// <summary>
    /// Prefab order for every four-colour set: index 0 red, 1 blue, 2 green, 3 yellow. Four's
    /// assignments and the arrow directions depend on this order.
    /// </summary>
    static readonly string[] Colors = { "Red", "Blue", "Green", "Yellow" };

    public static void Register()
    {
        // The Logo scene is one object carrying the Logo component.
        Engine.Scenes["Logo"] = () => Obj("Logo").AddComponent<Logo>();
        Engine.Scenes["Menu"] = Menu;
        Engine.Scenes["Level"] = Level;
    }

    static GameObject Obj(string name, string tag = null, GameObject parent = null)
    {
        var go = new GameObject(name);
        // A tag is set only when one is given, so untagged objects keep the default.
        if (tag != null)
            go.tag = tag;
        if (parent != null)
            go.transform.parent = parent.transform;
        return go;
    }

    static Text Label(string name, GameObject parent) => Obj(name, null, parent).AddComponent<Text>();

    /// <summary>
    /// Returns the same object so an asset can be made inside an expression.
    /// </summary>
    static GameObject Asset(GameObject go)
    {
        Engine.MakeAsset(go);
        return go;
    }

    /// <summary>"Audio": one child AudioSource for each of AudioPlay's sources, and the five combo tones.</summary>
    static AudioPlay Audio()
    {
        GameObject audio = Obj("Audio", "Audio");
        var play = audio.AddComponent<AudioPlay>();
        // Every public AudioSource field of AudioPlay gets its own child object named after the
        // field, so adding a field adds a source.
        foreach (var field in typeof(AudioPlay).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
        {
            var source = Obj(field.Name, null, audio).AddComponent<AudioSource>();
            // Each clip is named after its field.
            source.clip = new AudioClip(field.Name, 0.5f);
            field.SetValue(play, source);
        }
        // Five combo clips, named combo1 to combo5.
        play.combo = Enumerable.Range(1, 5).Select(i => new AudioClip("combo" + i, 0.5f)).ToArray();
        return play;
    }

    static BGM Music(string clip)
    {
        GameObject go = Obj("BGM");
        var bgm = go.AddComponent<BGM>();
        bgm.audioSource = go.AddComponent<AudioSource>();
        bgm.audioSource.loop = true;
        // The starting clip is named by the caller: "menu" for the Menu, "arcade" for the Level.
        bgm.audioSource.clip = new AudioClip(clip, 60);
        bgm.arcade = new AudioClip("arcade", 60);
        bgm.strategy = new AudioClip("strategy", 60);
        bgm.time = new AudioClip("time", 60);
        return bgm;
    }

    static void Menu()
    {
        GameObject canvas = Obj("Canvas");
        canvas.AddComponent<Animator>();
        GameObject menuObj = Obj("MenuControl", null, canvas);
        var menu = menuObj.AddComponent<MenuControl>();
        var texts = menuObj.AddComponent<TextControl>();
        // Index 0 of each array is empty; 1 is Strategy and 2 is Time.
        texts.lockTexts = new[] { "", "Collect 200 coins to unlock Strategy.", "Clear the Strategy mode to unlock Time." };
        texts.unlockTitles = new[] { "", "Strategy unlocked", "Time unlocked" };
        texts.unlockTexts = new[] { "", "Clear the board with few moves.", "Clear boards before the clock runs out." };
        menu.strategyLock = Obj("StrategyLock", null, canvas);
        menu.timeLock = Obj("TimeLock", null, canvas);
        menu.lockPanelText = Label("LockPanelText", canvas);
        menu.lockPanelTitle = Label("LockPanelTitle", canvas);
        // Game's toggle command finds these two by these names.
        menu.musicToggle = Obj("MusicToggle", null, canvas).AddComponent<Toggle>();
        menu.soundToggle = Obj("SoundToggle", null, canvas).AddComponent<Toggle>();

        AudioPlay audio = Audio();
        // The Menu's SceneControl is disabled: it only loads the Data that AudioPlay.Switch reads.
        audio.sceneControl = audio.gameObject.AddComponent<SceneControl>();
        audio.sceneControl.enabled = false;
        BGM bgm = Music("menu");
        menu.audioPlay = audio;
        menu.bgm = bgm;
        // Each listener ignores the new value and calls Switch on every change.
        menu.musicToggle.onValueChanged.AddListener(on => bgm.Switch());
        menu.soundToggle.onValueChanged.AddListener(on => audio.Switch());
        Obj("PreloadAds").AddComponent<PreloadAds>();
    }

    static GameObject Piece<T>(string name, params string[] circles) where T : BlockInfo, new()
    {
        GameObject go = Obj(name);
        // The collider's radius is half the sprite's 0.8 size, so it covers the piece.
        go.AddComponent<SpriteRenderer>().size = new Vector2(0.8f, 0.8f);
        go.AddComponent<CircleCollider2D>().radius = 0.4f;
        go.AddComponent<T>();
        // Each named circle becomes a child with its own SpriteRenderer.
        foreach (string circle in circles)
            Obj(circle, null, go).AddComponent<SpriteRenderer>();
        return Asset(go);
    }

    /// <summary>
    /// One prefab per colour in Colors order, named kind plus colour, such as "BlockRed" or
    /// "CoinYellow".
    /// </summary>
    static GameObject[] Pieces<T>(string kind, params string[] circles) where T : BlockInfo, new() =>
        Colors.Select(c => Piece<T>(kind + c, circles)).ToArray();

    static SpriteRenderer Sprite(GameObject go) => go.GetComponent<SpriteRenderer>();

    static GameObject Particle(string name)
    {
        GameObject go = Obj(name);
        go.AddComponent<ParticleSystem>();
        return Asset(go);
    }

    /// <summary>
    /// Each base colour is blended toward the target by t, in red, green, blue, yellow order.
    /// </summary>
    static Color[] Shades(Color toward, float t) => new[] { red, green, blue, yellow }.Select(c => Color.Lerp(c, toward, t)).ToArray();

    static void Level()
    {
        GameObject cam = Obj("Main Camera", "MainCamera");
        cam.transform.position = new Vector3(0, 0, -10);
        // Game.Show prints this position and orthographic size.
        cam.AddComponent<Camera>().orthographicSize = 6.4f;
        cam.AddComponent<CameraShake>();
        cam.AddComponent<CameraZoom>();

        // Before the GameController, so the background has its colour before the first level sets it.
        GameObject background = Obj("Background");
        var bg = background.AddComponent<BackgroundColor>();
        bg.spriteRenderer = background.AddComponent<SpriteRenderer>();
        bg.background = Obj("Backdrop", null, background).AddComponent<SpriteRenderer>();

        GameObject controller = Obj("GameController", "GameController");
        var scene = controller.AddComponent<SceneControl>();
        var board = controller.AddComponent<InitializeBoard>();
        var combo = controller.AddComponent<Combo>();
        // Three skill uses for DataRecord.
        controller.AddComponent<DataRecord>().canUseSkillNum = 3;
        var colors = controller.AddComponent<ColorControl>();

        GameObject ui = Obj("Canvas");
        // 150 pixels at the top and bottom of the screen are kept out of the frame that
        // BlockInfo's flight checks.
        scene.buttonHeight = 150;
        scene.scoreText = Label("Score", ui);
        scene.timeText = Label("Time", ui);
        scene.levelText = Label("Level", ui);
        scene.moveText = Label("Moves", ui);
        scene.boomSkillText = Label("SkillBoom", ui);
        scene.freezeSkillText = Label("SkillFreeze", ui);
        GameObject comboUI = Obj("Combo", null, ui);
        combo.anim = comboUI.AddComponent<Animator>();
        combo.comboText = Label("ComboText", comboUI);
        combo.comboCircle = Obj("ComboCircle", null, comboUI).AddComponent<Image>();
        combo.comboCircle2 = Obj("ComboCircle2", null, comboUI).AddComponent<Image>();
        // Combo's wait time and its two combo thresholds, 4 and 8.
        combo.waitTime = 2;
        combo.highScore1 = 4;
        combo.highScore2 = 8;
        combo.highCombo = new Color(1, 0.4f, 0.9f);

        AudioPlay audio = Audio();
        // Unlike the Menu's, this SceneControl stays enabled and runs the level.
        audio.sceneControl = scene;
        scene.bgm = Music("arcade");

        GameObject edgeObj = Obj("Edge", "Edge");
        var edge = edgeObj.AddComponent<Edge>();
        for (int i = 0; i < 4; i++)
            edge.lines[i] = Obj("Line" + Colors[i], null, edgeObj).AddComponent<LineRenderer>();

        board.planeLeft = Obj("PlaneLeft").transform;
        board.planeRight = Obj("PlaneRight").transform;
        board.nextLevelParticles = Particle("NextLevelParticles");
        board.bgColor = bg;
        board.coinRate = 0.1f;
        board.changeColorLevel = 3;
        // Strategy starts with 20 moves; each launch spends one.
        board.moves = 20;
        // Kept as a List, unlike the other sets; Game measures the board's step from Blocks[0].
        board.Blocks = Pieces<BlockInfo>("Block", "Circle").ToList();
        board.coinBalls = Pieces<CoinBlockInfo>("Coin", "Circle");
        board.colorBoom = Pieces<BoomBlockInfo>("Boom", "Circle", "Circle (1)");
        board.timeBalls = Pieces<TimeBlockInfo>("Time", "Circle", "Circle (1)");
        // One skill boom and one each of freeze, blank and blackhole, not one per colour.
        board.boomBlock = Piece<BoomBlockInfo>("SkillBoom", "Circle", "Circle (1)");
        board.freezeBlock = Piece<FreezeBlockInfo>("Freeze");
        board.blankBlock = Piece<BlankBlockInfo>("Blank");
        board.blackhole = Piece<BlackholeInfo>("Blackhole");
        board.blackhole.AddComponent<Animator>();
        board.arrowBalls = Pieces<ArrowBlockInfo>("Arrow");
        Vector2[] directions = { Vector2.up, Vector2.down, Vector2.left, Vector2.right };
        for (int i = 0; i < 4; i++)
            board.arrowBalls[i].GetComponent<ArrowBlockInfo>().arrowDirection = directions[i];

        (colors.red, colors.green, colors.blue, colors.yellow) = (red, green, blue, yellow);
        // For red (0.9, 0.25, 0.25): light is (0.94, 0.55, 0.55) and background, 0.55 of the way
        // to black, is (0.405, 0.1125, 0.1125).
        Color[] light = Shades(new Color(1, 1, 1), 0.4f), dark = Shades(Color.black, 0.55f);
        (colors.lightRed, colors.lightGreen, colors.lightBlue, colors.lightYellow) = (light[0], light[1], light[2], light[3]);
        (colors.bgRed, colors.bgGreen, colors.bgBlue, colors.bgYellow) = (dark[0], dark[1], dark[2], dark[3]);
        colors.bgGrey = new Color(0.3f, 0.3f, 0.3f);
        colors.grey = new Color(0.5f, 0.5f, 0.5f);
        colors.newRecord = new Color(1, 0.8f, 0);
        colors.strategyColors = new[] { new Color(0.8f, 0.3f, 0.5f), new Color(0.2f, 0.7f, 0.6f), new Color(0.4f, 0.4f, 0.9f), new Color(0.9f, 0.6f, 0.2f) };
        // Twelve colours in three runs of four, each run in red, green, blue, yellow order.
        colors.extremeColors = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0) }
            .Concat(new[] { new Color(1, 0.5f, 0.5f), new Color(0.5f, 1, 0.5f), new Color(0.5f, 0.5f, 1), new Color(1, 1, 0.6f) })
            .Concat(new[] { new Color(0.4f, 0, 0), new Color(0, 0.4f, 0), new Color(0, 0, 0.4f), new Color(0.4f, 0.4f, 0) }).ToArray();

        (colors.blockRed, colors.blockBlue, colors.blockGreen, colors.blockYellow) = Four(board.Blocks.ToArray(), Sprite);
        (colors.coinRed, colors.coinBlue, colors.coinGreen, colors.coinYellow) = Four(board.coinBalls, Sprite);
        (colors.timeRed, colors.timeBlue, colors.timeGreen, colors.timeYellow) = Four(board.timeBalls, Sprite);
        (colors.boomRed, colors.boomBlue, colors.boomGreen, colors.boomYellow) = Four(board.colorBoom, g => g.GetComponent<BoomBlockInfo>());
        (colors.circleRed, colors.circleBlue, colors.circleGreen, colors.circleYellow) = Four(Colors, n => Asset(Obj("Circle" + n)).AddComponent<SpriteRenderer>());
        (colors.circleCoinRed, colors.circleCoinBlue, colors.circleCoinGreen, colors.circleCoinYellow) = Four(Colors, n => Asset(Obj("CircleCoin" + n)).AddComponent<SpriteRenderer>());
        (colors.lineRed, colors.lineBlue, colors.lineGreen, colors.lineYellow) = (edge.lines[0], edge.lines[1], edge.lines[2], edge.lines[3]);
        (colors.particleRed, colors.particleBlue, colors.particleGreen, colors.particleYellow) = Four(Colors, n => Particle("Particle" + n));
        (colors.particleRed2, colors.particleBlue2, colors.particleGreen2, colors.particleYellow2) = Four(Colors, n => Particle("Particle2" + n));
    }

    /// <summary>
    /// Picks from the first four items only, so a set with fewer than four throws
    /// IndexOutOfRangeException.
    /// </summary>
    static (T, T, T, T) Four<S, T>(S[] items, System.Func<S, T> pick) => (pick(items[0]), pick(items[1]), pick(items[2]), pick(items[3]));
}
