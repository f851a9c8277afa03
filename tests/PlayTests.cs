/*
 * Checks the play rules by staging pieces and then swiping or tapping them: Play.Ball stops the
 * frame, moves a chosen piece to a cell and colours it to match or miss the edge it will hit, then
 * Do runs the gesture and waits. Results are read from printed sounds and texts, piece positions,
 * the background colour and saved prefs. Several tests set fields directly, such as moves, speed,
 * combo thresholds or the clock, to reach a case quickly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Both properties call Find on each use, so they read whichever scene is live at that moment.
    /// </summary>
    static ColorControl Colors => Play.Find<ColorControl>();
    static Color Background => Play.Find<BackgroundColor>().spriteRenderer.color;

    [Fact]
    public void SwipeAtItsOwnColourClearsAndAtAnotherComesBack()
    {
        using var play = new Play();
        play.Level("Arcade");
        BlockInfo ball = Play.Ball(0, 2, Vector2.up);
        // The ball's index among the four plain colours picks the bg shade the background should
        // switch to after it clears.
        int shade = new[] { Colors.red, Colors.green, Colors.blue, Colors.yellow }.ToList().IndexOf(ball.blockColor);
        string shown = play.Do("swipe 0 2 up", "wait 1.1");
        Assert.Contains("sound edge combo1", shown);
        Assert.Contains("text Score: 1", shown);
        // A cleared ball is destroyed, and Unity's equality test treats a destroyed object as
        // null.
        Assert.True(ball == null);
        Assert.Equal(new[] { Colors.bgRed, Colors.bgGreen, Colors.bgBlue, Colors.bgYellow }[shade], Background);

        BlockInfo other = Play.Ball(0, 1, Vector2.up, matching: false);
        Vector3 place = other.transform.position;
        Color before = Background;
        // A ball that meets another colour scores nothing and is back at its start within 0.2
        // seconds, though the background still changes.
        shown = play.Do("swipe 0 1 up", "wait 0.2");
        Assert.DoesNotContain("Score", shown);
        Assert.Equal(place, other.transform.position);
        Assert.NotEqual(before, Background);
    }

    [Fact]
    public void StrategySwipeSpendsAMoveAndNoneLeftEndsTheGame()
    {
        using var play = new Play("Level_Strategy=1");
        play.Level("Strategy");
        // With one move left the next swipe, even a miss, spends it and ends the game.
        Play.Board.moves = 1;
        Play.Ball(0, 2, Vector2.up, matching: false);
        string shown = play.Do("swipe 0 2 up", "wait 0.5");
        Assert.Contains("text Moves: 0", shown);
        Assert.Contains("sound gameOver", shown);
        Assert.True(Play.Find<SceneControl>().finish);
    }

    [Fact]
    public void ArrowTurnsTheFlyingBallItsWay()
    {
        using var play = new Play();
        play.Level("Arcade");
        var arrow = Game.Pieces().Values.OfType<ArrowBlockInfo>().First();
        Play.Swap(arrow, Play.At(1, 0));
        arrow.arrowDirection = Vector2.up;
        BlockInfo ball = Play.Ball(1, 1, Vector2.left);
        // The arrow sits left of the ball pointing up, and the ball takes the edge colour above
        // the arrow, so after turning it clears and scores; speed 3 sets how far it travels in 0.3
        // seconds.
        ball.blockColor = Play.Find<Edge>().GetEdgeColor(arrow.transform.position, Vector2.up);
        ball.speed = 3;
        play.Do("swipe 1 1 left", "wait 0.3");
        // The third argument is decimal places, so x must match the arrow to three places.
        Assert.Equal(arrow.transform.position.x, ball.transform.position.x, 3);
        Assert.True(ball.transform.position.y > arrow.transform.position.y);
        Assert.Contains("text Score: 1", play.Do("wait 2"));
    }

    [Fact]
    public void BlackholeSendsTheBallOutBeyondTheNextHole()
    {
        using var play = new Play("Level_Strategy=1");
        play.Level("Strategy");
        var holes = Game.Pieces().Values.OfType<BlackholeInfo>().ToArray();
        Play.Swap(holes[0], Play.At(0, 1));
        Play.Swap(holes[1], Play.At(5, 5));
        // Holes sit at cells (0,1) and (5,5); a ball swiped right from (0,0) enters the first,
        // leaves past the second on its row, and is coloured to clear at the right edge beyond it.
        BlockInfo ball = Play.Ball(0, 0, Vector2.right);
        ball.blockColor = Play.Find<Edge>().GetEdgeColor(holes[1].transform.position, Vector2.right);
        ball.speed = 3;
        Assert.Contains("sound blackhole", play.Do("swipe 0 0 right", "wait 0.2"));
        Assert.Equal(holes[1].transform.position.y, ball.transform.position.y, 3);
        Assert.True(ball.transform.position.x > holes[1].transform.position.x + 0.9f);
    }

    [Fact]
    public void ColouredBoomExplodesIntoACombinedComboThatScoresWhenItEnds()
    {
        using var play = new Play();
        play.Level("Arcade");
        // A coloured boom replaces the piece at (0,2) and is then staged as the ball; its
        // explosion shakes the camera and starts a combo of 6, leaving 19 of 25 pieces.
        BlockInfo boom = Play.Ball(0, 2, Vector2.up, piece: Play.Replace(0, 2, Play.Board.colorBoom[0]));
        string shown = play.Do("swipe 0 2 up", "wait 0.1");
        Assert.Contains("sound boom", shown);
        Assert.True(Play.Find<CameraShake>().shakeCamera);
        Assert.Contains("anim Combo play ComboStart", shown);
        Assert.Contains("text ComboText: 6", shown);
        Assert.Equal(25 - 6, Game.Pieces().Count);

        Play.Ball(0, 0, Vector2.up);
        // One more clear raises the combo to 7; it settles about 2.5 seconds later with the
        // achievement, and the score of 15 shows a second after that.
        Assert.Contains("text ComboText: 7", play.Do("swipe 0 0 up", "wait 0.5"));
        Assert.Contains("achievement combo 7", play.Do("wait 2.5"));
        Assert.Contains("text Score: 15", play.Do("wait 1"));
    }

    [Fact]
    public void TimeBallAddsSeconds()
    {
        using var play = new Play("Level_Time=1");
        play.Level("Time");
        var timeBall = Game.Pieces().Values.OfType<TimeBlockInfo>().First();
        Play.Ball(0, 2, Vector2.up, piece: timeBall);
        SceneControl scene = Play.Find<SceneControl>();
        float before = scene.currentTime;
        Assert.Contains("sound clock", play.Do("swipe 0 2 up", "wait 0.2"));
        // Within 0.2 seconds currentTime must rise by more than 2.5, beyond what the running clock
        // takes away.
        Assert.True(scene.currentTime > before + 2.5f);
    }

    [Fact]
    public void CoinBallIsSavedAtTheEndAndTwoHundredUnlockStrategy()
    {
        using var play = new Play("Coin=199");
        play.Level("Arcade");
        Play.Ball(0, 2, Vector2.up, piece: Play.Replace(0, 2, Play.Board.coinBalls[1]));
        // The coin ball raises 199 to 200, but prefs keep 199 until the clock ends the game; back
        // in the menu, 200 coins show Strategy unlocked.
        Assert.Contains("sound coin", play.Do("swipe 0 2 up", "wait 0.2"));
        Assert.Contains("Coin=199", play.Saved);
        play.Do("wait 60");
        Assert.Contains("Coin=200", play.Saved);
        SceneManager.LoadScene("Menu");
        Assert.Contains("text LockPanelTitle: Strategy unlocked", play.Do("wait 0.1"));
    }

    [Fact]
    public void FreezeCannotBeSwipedAndTheFreezeSkillTurnsItIntoABall()
    {
        using var play = new Play();
        play.Level("Arcade");
        var freeze = Game.Pieces().First(p => p.Value is FreezeBlockInfo);
        Vector3 place = freeze.Value.transform.position;
        // A freeze piece stays in place when swiped and plays the freeze sound.
        Assert.Contains("sound freeze", play.Do($"swipe {freeze.Key.Item1} {freeze.Key.Item2} up", "wait 0.5"));
        Assert.Equal(place, freeze.Value.transform.position);

        // DeleteFreeze spends one freeze skill, leaving 2 on screen and in prefs, and turns the
        // piece at that cell into a plain BlockInfo.
        Assert.Contains("text SkillFreeze: 2", play.Do("click InitializeBoard.DeleteFreeze", "wait 0.1"));
        Assert.Equal(typeof(BlockInfo), Play.At(freeze.Key.Item1, freeze.Key.Item2).GetType());
        Assert.Contains("SkillNum_Freeze=2", play.Saved);
    }

    [Fact]
    public void SkillBoomExplodesOnATapAndWithNoSkillLeftNothingHappens()
    {
        using var play = new Play("SkillNum_Boom=1");
        play.Level("Arcade");
        // The skill boom has a clear colour, which tells it apart from coloured booms, and a tap
        // explodes it; a second click with no skill left adds no piece.
        Assert.Contains("text SkillBoom: 0", play.Do("click InitializeBoard.CreateSkillBoom", "wait 0.1"));
        var boom = Game.Pieces().Single(p => p.Value is BoomBlockInfo b && b.blockColor == Color.clear);
        Assert.Contains("sound boom", play.Do($"tap {boom.Key.Item1} {boom.Key.Item2}"));
        Assert.DoesNotContain(Game.Pieces().Values, p => p is BoomBlockInfo b && b.blockColor == Color.clear);

        int pieces = Game.Pieces().Count;
        play.Do("click InitializeBoard.CreateSkillBoom", "wait 0.1");
        Assert.Equal(pieces, Game.Pieces().Count);
        Assert.Contains("SkillNum_Boom=0", play.Saved);
    }

    [Fact]
    public void ClearingTheLastBallBuildsTheNextLevel()
    {
        using var play = new Play("Level_Time=1");
        play.Level("Time");
        Play.Board.changeColorLevel = 2;
        DataRecord record = Play.Find<DataRecord>();
        // Every plain ball but the first is destroyed without detection, so clearing that one is
        // the all clear.
        foreach (GameObject ball in record.normalBallsList.Skip(1).ToList())
            ball.GetComponent<BlockInfo>().DestroyBlockNoDetect();
        Play.Find<SceneControl>().currentTime = 30;
        Play.Ball(0, 2, Vector2.up, piece: record.normalBallsList[0].GetComponent<BlockInfo>());
        // The next level builds a full board of 25, resets the clock from 30 to 60, and with
        // changeColorLevel at 2 turns the background black.
        string shown = play.Do("swipe 0 2 up", "wait 1");
        Assert.Contains("sound allClear", shown);
        Assert.Contains("sound next", shown);
        Assert.Contains("achievement level 2", shown);
        Assert.Contains("text Level: 2", shown);
        Assert.Contains("text Time: 60", shown);
        Assert.Equal(Color.black, Play.Find<BackgroundColor>().background.color);
        Assert.Equal(25, Game.Pieces().Count);
    }

    [Fact]
    public void ComboSettlesByItsThresholds()
    {
        using var play = new Play();
        play.Level("Arcade");
        Combo combo = Play.Find<Combo>();
        (combo.highScore1, combo.highScore2) = (3, 5);
        combo.StartCombo(2);
        string shown = play.Do("wait 2.5");
        Assert.Contains("anim Combo play ComboFinish", shown);
        Assert.DoesNotContain("Score", shown);

        combo.StartCombo(2);
        combo.StartCombo(1);
        Assert.Contains("anim Combo trigger ComboH1", play.Do("wait 0.1"));
        combo.StartCombo(3);
        Assert.Contains("anim Combo trigger ComboH2", play.Do("wait 0.1"));
        Assert.Contains("achievement combo 6", play.Do("wait 2.5"));
        Assert.Contains("text Score: 18", play.Do("wait 1"));
    }

    [Fact]
    public void StrategyComboEndsWithTheNextSingleBallMove()
    {
        using var play = new Play("Level_Strategy=1");
        play.Level("Strategy");
        Combo combo = Play.Find<Combo>();
        combo.StartCombo(3);
        // In Strategy the combo does not end on time: five seconds pass with no achievement, and
        // the single ball call ends it reporting 3, not 4.
        Assert.DoesNotContain("achievement", play.Do("wait 5"));
        combo.StartCombo(1);
        Assert.Contains("achievement combo 3", play.Do("wait 0.1"));
    }
}
