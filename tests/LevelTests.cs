/*
 * Drives whole levels through the Play harness: each test starts from a fresh prefs file, goes
 * from the logo to a level of one mode, and checks the board, texts, music and clock against that
 * mode's level data. Do and Level return only what was printed since the previous call, so each
 * substring check sees just the latest steps. Frame snapshots the edge lines so a test can tell
 * whether the frame is moving.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Flattens every Edge line's positions into one array; Assert.Equal and NotEqual compare
    /// arrays element by element, so two snapshots show whether the frame moved between them.
    /// </summary>
    static Vector3[] Frame() => Play.Find<Edge>().lines.SelectMany(l => l.positions).ToArray();

    [Fact]
    public void ArcadeBuildsLevelOneAndRunsItsFrameMusicAndClock()
    {
        using var play = new Play();
        string shown = play.Level("Arcade");
        Level one = Play.Data.levelArcadeList[0];
        // The first entry of the arcade list sets the board size, and columns and rows are checked
        // together as one tuple.
        Assert.Equal((one.col, one.row), (Play.Board.boardSizeCol, Play.Board.boardSizeRow));
        var pieces = Game.Pieces().Values;
        // Every cell holds one piece, so the piece count equals columns times rows; the freeze and
        // blank counts come straight from the same level entry.
        Assert.Equal(one.col * one.row, pieces.Count);
        Assert.Equal(one.freezeNum, pieces.Count(p => p is FreezeBlockInfo));
        Assert.Equal(one.blankNum, pieces.Count(p => p is BlankBlockInfo));
        // Level returns everything printed from the logo through the build, which is why the
        // starting clock text of 60 appears in it.
        Assert.Contains("text Time: 60", shown);
        // The show command reports the music state, and the arcade track is expected at exactly
        // this pitch on the first level.
        Assert.Contains("music: arcade playing pitch 1.005", play.Do("show"));

        Vector3[] before = Frame();
        play.Do("wait 1");
        // One second of play must move the frame lines, so the two snapshots differ.
        Assert.NotEqual(before, Frame());
        ColorControl colors = Play.Find<ColorControl>();
        Color bg = Play.Find<BackgroundColor>().spriteRenderer.color;
        // Once the frame runs, the background takes one of ColorControl's four bg shades.
        Assert.Contains(bg, new[] { colors.bgRed, colors.bgGreen, colors.bgBlue, colors.bgYellow });
    }

    [Fact]
    public void ArcadeClockRunningOutEndsTheGameAndSavesCoinsAndBest()
    {
        // The prefs start with 7 coins and no best score, so 2 added coins and a score of 5 should
        // save 9 coins and set a new record of 5.
        using var play = new Play("Coin=7");
        play.Level("Arcade");
        Play.Find<SceneControl>().AddScore(5, false);
        Play.Find<DataRecord>().addCoin = 2;
        // Sixty seconds runs the clock from 60 down to 0, which ends the game.
        string shown = play.Do("wait 60");
        Assert.Contains("text Time: 0", shown);
        Assert.Contains("sound gameOver", shown);
        Assert.Contains("sound newRecord", shown);
        Assert.Contains("Coin=9", play.Saved);
        Assert.Contains("BestScore_Arcade=5", play.Saved);
        Vector3[] stopped = Frame();
        play.Do("wait 1");
        // After game over the frame stops, so another second leaves its lines unchanged.
        Assert.Equal(stopped, Frame());
    }

    [Fact]
    public void TimeModeUsesTheExtremePaletteAndARisingPitch()
    {
        using var play = new Play("Level_Time=1");
        string shown = play.Level("Time");
        Assert.Equal((5, 5), (Play.Board.boardSizeCol, Play.Board.boardSizeRow));
        Assert.Equal(Play.Data.levelTimeList[0].timeNum, Game.Pieces().Values.Count(p => p is TimeBlockInfo));
        ColorControl colors = Play.Find<ColorControl>();
        Assert.All(Play.Find<Edge>().lines, l => Assert.Contains(l.startColor, colors.extremeColors.Take(4)));
        // Only pieces of exact type BlockInfo count as plain balls here; like the frame lines,
        // they must use only the first four extreme colours.
        Assert.All(Game.Pieces().Values.Where(p => p.GetType() == typeof(BlockInfo)), b => Assert.Contains(b.blockColor, colors.extremeColors.Take(4)));
        Assert.Contains("sound BGM time", shown);
        Assert.Contains("text Level: 1", shown);
        Assert.Contains("text Time: 60", shown);
        float pitch = Play.Find<BGM>().audioSource.pitch;
        play.Do("wait 10");
        // Ten seconds of the Time clock must lift the music pitch above where it started.
        Assert.True(Play.Find<BGM>().audioSource.pitch > pitch);
    }

    [Fact]
    public void StrategyBuildsSixBySixWithSpinningBlackholes()
    {
        using var play = new Play("Level_Strategy=1");
        string shown = play.Level("Strategy");
        Assert.Equal((6, 6), (Play.Board.boardSizeCol, Play.Board.boardSizeRow));
        Assert.Equal(Play.Data.levelStrategyList[0].blackNum, Game.Pieces().Values.Count(p => p is BlackholeInfo));
        // Each blackhole clone reports its rotate flag as True.
        Assert.Contains("anim Blackhole(Clone) Rotate=True", shown);
        // Strategy counts moves instead of time, starting at 20.
        Assert.Contains("text Moves: 20", shown);
        ColorControl colors = Play.Find<ColorControl>();
        Assert.Equal(colors.strategyColors[0], colors.red);
    }

    [Fact]
    public void TapOnAnArrowZoomsTheCameraAndBack()
    {
        using var play = new Play();
        play.Level("Arcade");
        var arrow = Game.Pieces().First(p => p.Value is ArrowBlockInfo);
        var board = Game.Pieces().ToDictionary(p => p.Key, p => p.Value.transform.position);
        play.Do($"tap {arrow.Key.Item1} {arrow.Key.Item2}");
        // Tapping an arrow shrinks the orthographic size below its resting 6.4; a second later the
        // camera is back at 6.4 at (0, 0, -10), and every cell's piece sits where it was before.
        Assert.True(Camera.main.orthographicSize < 6.4f);
        play.Do("wait 1");
        Assert.Equal(6.4f, Camera.main.orthographicSize);
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
        Assert.Equal(board, Game.Pieces().ToDictionary(p => p.Key, p => p.Value.transform.position));
    }
}
