/*
 * Drives the menu scene through the Play harness: each test starts on the logo, waits for the
 * menu, then clicks named handlers, toggles settings or presses keys and reads the printed lines
 * and the saved prefs. The logo hands over to the menu at about three seconds, so most tests begin
 * with wait 3. Coins, lock state and the tutorial flag come from the prefs lines passed to Play,
 * so each test sets only the entries it needs.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void LogoLoadsMenuAfterItsDelayAndPreloadsAnAd()
    {
        using var play = new Play();
        // The menu must not load by 2.4 seconds and must load by 3.0, which pins the logo delay
        // between the two.
        Assert.DoesNotContain("scene Menu", play.Do("wait 2.4"));
        string shown = play.Do("wait 0.6");
        Assert.Contains("scene Menu", shown);
        // Reaching the menu also initialises ads and preloads one, seen in the printed ads lines.
        Assert.Contains("ads initialized YOUR_CHINA_STORE_APP_ID", shown);
        Assert.Contains("ads preloaded", shown);
    }

    [Fact]
    public void LockedStrategyShowsLockPanelAndReturnClosesIt()
    {
        using var play = new Play();
        play.Do("wait 3");
        // With no coins in prefs Strategy is locked: the start click opens the lock panel with its
        // message instead of loading the level, even two seconds later.
        string shown = play.Do("click MenuControl.LevelStrategyStart");
        Assert.Contains("text LockPanelText: Collect 200 coins to unlock Strategy.", shown);
        Assert.Contains("anim Canvas trigger LockPanel", shown);
        Assert.DoesNotContain("scene Level", play.Do("wait 2"));
        // Returning plays the panel animation backward, printed as speed -1.
        Assert.Contains("Speed_LockPanel=-1", play.Do("click MenuControl.LockPanelReturn"));
    }

    [Fact]
    public void TwoHundredCoinsUnlockStrategy()
    {
        using var play = new Play("Coin=200");
        // Two hundred coins is the unlock point; the menu announces the unlock on entry, and once
        // that panel is closed the start click loads the level and saves Level_Strategy=1.
        Assert.Contains("text LockPanelTitle: Strategy unlocked", play.Do("wait 3"));
        Assert.Contains("scene Level", play.Do("click MenuControl.LockPanelReturn", "click MenuControl.LevelStrategyStart", "wait 2"));
        Assert.Equal(LevelType.Strategy, Play.Data.levelType);
        Assert.Contains("Level_Strategy=1", play.Saved);
    }

    [Fact]
    public void LockAllLevelUnlocksBothModesThenLocksThem()
    {
        using var play = new Play();
        play.Do("wait 3");
        // LockAllLevel works as a toggle: the first click reloads the menu with both modes
        // unlocked, Time breathing and Level_Strategy=1 saved, and the second locks them again,
        // stopping the breathing and saving Level_Time=0.
        string shown = play.Do("click MenuControl.LockAllLevel", "wait 0.1");
        Assert.Contains("scene Menu", shown);
        Assert.Contains("Breathe_Time=True", shown);
        Assert.Contains("Level_Strategy=1", play.Saved);
        Assert.Contains("Breathe_Strategy=False", play.Do("click MenuControl.LockAllLevel", "wait 0.1"));
        Assert.Contains("Level_Time=0", play.Saved);
    }

    [Fact]
    public void ArcadeStartPlaysItsAnimationThenLoadsTheLevel()
    {
        using var play = new Play();
        play.Do("wait 3");
        // Half a second after the click the start animation has begun but the level has not
        // loaded; one more second and the scene changes with Arcade as the level type.
        string started = play.Do("click MenuControl.LevelArcadeStart", "wait 0.5");
        Assert.Contains("anim Canvas trigger LevelArcadeStart", started);
        Assert.DoesNotContain("scene Level", started);
        Assert.Contains("scene Level", play.Do("wait 1"));
        Assert.Equal(LevelType.Arcade, Play.Data.levelType);
    }

    [Fact]
    public void MusicOffPausesItAndStaysOffInTheReloadedMenu()
    {
        using var play = new Play();
        play.Do("wait 3");
        // Music off pauses BGM and clears the music flag; reloading the menu through LockAllLevel
        // shows the menu track still paused, so the setting holds across the reload.
        Assert.Contains("pause BGM", play.Do("toggle music off"));
        Assert.False(Play.Data.music);
        Assert.Contains("music: menu paused", play.Do("click MenuControl.LockAllLevel", "wait 0.1", "show"));
    }

    [Fact]
    public void SoundOffMutesEverySourceUnderAudioPlay()
    {
        using var play = new Play();
        play.Do("wait 3");
        Assert.Contains("sound button", play.Do("click AudioPlay.PlayButton"));
        play.Do("toggle sound off");
        Assert.False(Play.Data.sound);
        // With sound off no source under AudioPlay prints a sound line for either button, and
        // turning it back on restores the button sound.
        Assert.DoesNotContain("sound", play.Do("click AudioPlay.PlayButton", "click AudioPlay.PlayCoin"));
        play.Do("toggle sound on");
        Assert.Contains("sound button", play.Do("click AudioPlay.PlayButton"));
    }

    [Fact]
    public void PanelsShowTheirTriggersAndQuitEnds()
    {
        using var play = new Play();
        play.Do("wait 3");
        // Each panel opens with a Canvas trigger and closes by reversing its animation at speed
        // -1; Escape opens the quit panel, and Quit itself sets Engine.quit.
        Assert.Contains("anim Canvas trigger SettingPanel", play.Do("click MenuControl.SettingPanel"));
        Assert.Contains("Speed_SettingPanel=-1", play.Do("click MenuControl.SettingPanelReturn"));
        Assert.Contains("anim Canvas trigger Quit", play.Do("key Escape"));
        Assert.Contains("Speed_Quit=-1", play.Do("click MenuControl.QuitReturn"));
        play.Do("click MenuControl.Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void ReplayTutorialResetsItAndLoadsItsScene()
    {
        using var play = new Play("Tutorial=1");
        play.Do("wait 3");
        // Starting from Tutorial=1, replaying the tutorial loads its scene and saves the entry
        // back to 0.
        Assert.Contains("scene Tutorial", play.Do("click MenuControl.ReplayTutorial"));
        Assert.Contains("Tutorial=0", play.Saved);
    }

    [Fact]
    public void AdTestShowsTheDoubleCoinAd()
    {
        using var play = new Play();
        play.Do("wait 3");
        Assert.Contains("ads shown YOUR_CHINA_STORE_DOUBLE_COIN_SCENE_ID", play.Do("click PreloadAds.Test"));
    }
}
