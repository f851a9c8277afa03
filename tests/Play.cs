using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the start program: its own saved prefs file, the commands typed, the lines printed.
/// </summary>
public sealed class Play : IDisposable
{
    readonly string prefs = Path.GetTempFileName();
    readonly StringWriter output = new StringWriter();

    public Play(params string[] saved)
    {
        File.WriteAllLines(prefs, saved);
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        Engine.Out = output;
        Game.Start();
    }

    int seen;

    /// <summary>Runs the commands and returns what was printed since the last call.</summary>
    public string Do(params string[] commands)
    {
        foreach (string command in commands)
            Game.Run(command);
        string printed = output.ToString().Substring(seen);
        seen += printed.Length;
        return printed;
    }

    /// <summary>From the Logo to a built level of that mode.</summary>
    public string Level(string mode) => Do("wait 3", $"click MenuControl.Level{mode}Start", "wait 2.5");

    public string Saved => File.ReadAllText(prefs);

    public static T Find<T>() => Engine.Live().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

    public static LoadData Data => ((GameObject)Resources.Load("Data", typeof(GameObject))).GetComponent<LoadData>();

    public static InitializeBoard Board => Find<InitializeBoard>();

    public static BlockInfo At(int row, int col) => Game.Pieces()[(row, col)];

    /// <summary>
    /// Stops the frame, puts the piece (a plain ball if none is given) at that cell, swapping places
    /// with the piece there, and gives it the colour it will meet going that way, or another one.
    /// </summary>
    public static BlockInfo Ball(int row, int col, Vector2 way, bool matching = true, BlockInfo piece = null)
    {
        Find<Edge>().edgeMoveSpeed = 0;
        Engine.Step();
        Game.Pieces().TryGetValue((row, col), out BlockInfo here);
        piece ??= here?.GetType() == typeof(BlockInfo) ? here : Game.Pieces().Values.First(b => b.GetType() == typeof(BlockInfo));
        if (here != null)
            Swap(piece, here);
        piece.transform.position = Game.CellPosition(row, col);
        Color side = Find<Edge>().GetEdgeColor(piece.transform.position, way);
        ColorControl colors = Find<ColorControl>();
        piece.blockColor = matching ? side : side == colors.red ? colors.blue : colors.red;
        return piece;
    }

    /// <summary>A new piece from that prefab in place of the one at the cell, as the skills make them.</summary>
    public static BlockInfo Replace(int row, int col, GameObject prefab)
    {
        BlockInfo old = At(row, col);
        GameObject piece = UnityEngine.Object.Instantiate(prefab, old.transform.position, Quaternion.identity);
        Board.liveBlocks.Add(piece);
        old.DestroyBlockNoDetect();
        Engine.Step();
        return piece.GetComponent<BlockInfo>();
    }

    public static void Swap(Component a, Component b) =>
        (a.transform.position, b.transform.position) = (b.transform.position, a.transform.position);

    public void Dispose()
    {
        Engine.Out = Console.Out;
        File.Delete(prefs);
        Assert.DoesNotContain("exception in", output.ToString());
    }
}
