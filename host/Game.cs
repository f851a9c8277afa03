/*
 * Drives the game from text commands read from standard input, one command per line. Main sets up
 * the engine and scenes once, then hands each line to Run, which turns it into simulated clicks,
 * keys, toggles or pointer drags and advances the engine a set number of frames through Frames.
 * Board commands go through Pieces, which maps live pieces back to (row, col) cells by inverting
 * CellPosition. Show prints the scene, its texts, the music state and, in a Level, a letter grid
 * of the board with the frame's colour at each row's and column's end. Errors inside a command are
 * caught and printed, so the loop goes on after them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: opens the Logo scene and runs the frame loop from typed commands, one a line.
/// </summary>
public static class Game
{
    static void Main()
    {
        Start();
        string line;
        // Stops on the quit command or at end of input, where ReadLine returns null.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Run(line);
    }

    public static void Start()
    {
        // Scenes must be registered before "Logo" can be loaded by name.
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene("Logo");
    }

    public static void Run(string line)
    {
        // Empty entries are dropped, so extra spaces are harmless; a missing argument makes w[1]
        // or w[2] throw, which the catch below reports.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "": return;
                // Seconds become frames at 60 per second, rounded: "wait 1.5" runs 90 frames and
                // "wait 0.01" runs 1. The invariant culture keeps the decimal mark a dot.
                case "wait": Frames((int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) * 60)); return;
                case "click": Click(w[1]); Frames(1); return;
                case "toggle":
                    // The names are the toggles Scenes.Menu creates; any third word other than
                    // "on" turns the toggle off.
                    GameObject.Find(w[1] == "music" ? "MusicToggle" : "SoundToggle").GetComponent<Toggle>().isOn = w[2] == "on";
                    Frames(1);
                    return;
                case "key": Engine.Press(Enum.Parse<KeyCode>(w[1])); Frames(1); return;
                // Zero drag frames press and release on one point, so the drag never reaches
                // BlockInfo's half-block launch distance; it acts as a plain press.
                case "tap": Drag(Cell(w[1], w[2]), Vector2.up, 0); return;
                case "swipe":
                    var dirs = new Dictionary<string, Vector2> { ["up"] = Vector2.up, ["down"] = Vector2.down, ["left"] = Vector2.left, ["right"] = Vector2.right };
                    // An unknown direction word makes the dictionary lookup throw, which the catch
                    // reports.
                    Drag(Cell(w[1], w[2]), dirs[w[3]], 4);
                    return;
                case "show": Show(); return;
                case "quit": Engine.quit = true; return;
            }
            // Reached only when no case returned.
            Engine.Print("unknown command: " + line);
        }
        catch (Exception e)
        {
            // MethodInfo.Invoke wraps a handler's exception in TargetInvocationException, so the
            // inner message is the handler's own.
            Engine.Print($"cannot do '{line}' here ({(e.InnerException ?? e).Message})");
        }
    }

    static void Frames(int n)
    {
        // Stops early once a frame sets Engine.quit.
        for (int i = 0; i < n && !Engine.quit; i++)
            Engine.Step();
    }

    /// <summary>Calls a public handler with no arguments on the first active object that has the component.</summary>
    static void Click(string target)
    {
        string[] parts = target.Split('.');
        // The class is looked up by name in the game's assembly, so a target reads "Class.Method";
        // First throws when no live object has that component.
        Type type = typeof(MenuControl).Assembly.GetType(parts[0]);
        Component c = Engine.Live().Select(g => g.GetComponent(type)).First(x => x != null);
        type.GetMethod(parts[1]).Invoke(c, null);
    }

    static InitializeBoard Board => GameObject.Find("GameController").GetComponent<InitializeBoard>();

    /// <summary>
    /// Width of the first plain-ball prefab's sprite; all board geometry here derives from it.
    /// </summary>
    static float BlockLength => Board.Blocks[0].GetComponent<SpriteRenderer>().bounds.size.x;

    /// <summary>World position of a board cell, as InitializeBoard lays the board out around the screen's centre.</summary>
    public static Vector2 CellPosition(int row, int col)
    {
        // Cells are a block plus a quarter gap apart, centred on the origin, row 0 at the top:
        // with 5 columns col 0 sits at -2 steps and col 4 at +2; with 6, col 0 is at -2.5.
        float step = BlockLength * 1.25f;
        return new Vector2((col - (Board.boardSizeCol - 1) / 2f) * step, ((Board.boardSizeRow - 1) / 2f - row) * step);
    }

    public static Dictionary<(int, int), BlockInfo> Pieces()
    {
        var cells = new Dictionary<(int, int), BlockInfo>();
        float step = BlockLength * 1.25f;
        // Destroyed entries left in liveBlocks compare equal to null in Unity and are skipped.
        foreach (GameObject piece in Board.liveBlocks.Where(p => p != null))
        {
            Vector2 origin = CellPosition(0, 0), p = piece.transform.position;
            int col = (int)Math.Round((p.x - origin.x) / step), row = (int)Math.Round((origin.y - p.y) / step);
            // Only pieces within a quarter step of a cell centre count, so a ball in flight
            // between cells is left out; if two share a cell, the later one stays.
            if ((CellPosition(row, col) - p).magnitude < step / 4)
                cells[(row, col)] = piece.GetComponent<BlockInfo>();
        }
        return cells;
    }

    /// <summary>
    /// Throws KeyNotFoundException when no piece sits on that cell, which Run reports.
    /// </summary>
    static Vector2 Cell(string row, string col) => Pieces()[(int.Parse(row), int.Parse(col))].transform.position;

    /// <summary>Presses on a point, drags it one block that way over some frames, releases.</summary>
    static void Drag(Vector2 at, Vector2 direction, int frames)
    {
        // With 4 frames the pointer moves a quarter block per frame, so BlockInfo's half-block
        // launch is reached on the second step.
        Input.mousePosition = Camera.main.WorldToScreenPoint(at);
        Engine.mouseHeld = true;
        Frames(1);
        for (int i = 1; i <= frames; i++)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(at + direction * (BlockLength * i / frames));
            Frames(1);
        }
        Engine.mouseHeld = false;
        Frames(1);
    }

    static void Show()
    {
        Engine.Print("scene " + Engine.activeScene);
        var texts = Engine.Live().Select(g => g.GetComponent<Text>()).Where(t => t != null && t.text != "");
        Engine.Print("texts: " + string.Join(" | ", texts.Select(t => $"{t.gameObject.name}={t.text}")));
        BGM bgm = Engine.Live().Select(g => g.GetComponent<BGM>()).FirstOrDefault(b => b != null);
        if (bgm != null)
            Engine.Print($"music: {bgm.audioSource.clip?.name} {(bgm.audioSource.isPlaying ? "playing" : "paused")} pitch {bgm.audioSource.pitch:0.000}");
        // The rest needs the Level scene; in Logo or Menu the printout ends here.
        if (GameObject.Find("GameController") == null)
            return;

        ColorControl colors = Board.GetComponent<ColorControl>();
        Edge edge = GameObject.FindGameObjectWithTag("Edge").GetComponent<Edge>();
        Color bg = GameObject.Find("Background").GetComponent<BackgroundColor>().spriteRenderer.color;
        Camera cam = Camera.main;
        Engine.Print($"background {Name(bg, colors.bgRed, colors.bgGreen, colors.bgBlue, colors.bgYellow)}, camera {cam.transform.position} size {cam.orthographicSize:0.00}");

        Dictionary<(int, int), BlockInfo> pieces = Pieces();
        int rows = Board.boardSizeRow, cols = Board.boardSizeCol;
        // A row is probed from its first cell going left or right, a column from its top cell
        // going up or down, and Edge's colour there is named.
        string Side(int i, Vector2 dir, bool row) =>
            Name(edge.GetEdgeColor(row ? CellPosition(i, 0) : CellPosition(0, i), dir), colors.red, colors.green, colors.blue, colors.yellow);
        Engine.Print($"board {rows}x{cols}; the frame's colour each way at the row's or column's end:");
        Engine.Print("      " + string.Join(" ", Enumerable.Range(0, cols).Select(c => Side(c, Vector2.up, false))) + "   up");
        var specials = new List<string>();
        for (int r = 0; r < rows; r++)
        {
            var line = new StringBuilder($"{r,2} {Side(r, Vector2.left, true)}  ");
            for (int c = 0; c < cols; c++)
            {
                pieces.TryGetValue((r, c), out BlockInfo b);
                char letter = b == null ? '.' : Letter(b, colors);
                line.Append(letter).Append(' ');
                // Time balls and coloured booms show only a kind letter, so their colours are
                // listed after the legend.
                if (b is TimeBlockInfo || (b is BoomBlockInfo && letter == 'X'))
                    specials.Add($"{letter}({r},{c})={Name(b.blockColor, colors.red, colors.green, colors.blue, colors.yellow)}");
            }
            Engine.Print(line.Append($" {Side(r, Vector2.right, true)}").ToString());
        }
        Engine.Print("      " + string.Join(" ", Enumerable.Range(0, cols).Select(c => Side(c, Vector2.down, false))) + "   down");
        Engine.Print("legend: RGBY ball, rgby coin ball, T time ball, X boom, * skill boom, F freeze, ^v<> arrow, O blank, @ blackhole" +
            (specials.Count > 0 ? "; colours " + string.Join(" ", specials) : ""));
    }

    /// <summary>
    /// Exact colour equality against the given palette; anything else prints as rounded RGB.
    /// </summary>
    static string Name(Color c, Color r, Color g, Color b, Color y) =>
        c == r ? "R" : c == g ? "G" : c == b ? "B" : c == y ? "Y" : c == Color.black ? "black" : c == Color.clear ? "-" : $"({c.r:0.00},{c.g:0.00},{c.b:0.00})";

    static char Letter(BlockInfo b, ColorControl colors)
    {
        switch (b)
        {
            // A coin ball shows its colour's initial in lower case, as "r" for red.
            case CoinBlockInfo _: return char.ToLower(Name(b.blockColor, colors.red, colors.green, colors.blue, colors.yellow)[0]);
            case TimeBlockInfo _: return 'T';
            // The skill boom has a clear colour, which tells it from coloured booms.
            case BoomBlockInfo _: return b.blockColor == Color.clear ? '*' : 'X';
            case FreezeBlockInfo _: return 'F';
            case BlankBlockInfo _: return 'O';
            case BlackholeInfo _: return '@';
            case ArrowBlockInfo a: return a.arrowDirection == Vector2.up ? '^' : a.arrowDirection == Vector2.down ? 'v' : a.arrowDirection == Vector2.left ? '<' : '>';
            // A plain ball shows its colour's initial, such as "G".
            default: return Name(b.blockColor, colors.red, colors.green, colors.blue, colors.yellow)[0];
        }
    }
}
