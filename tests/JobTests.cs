/*
 * Drives the game end to end through a separate host process. Each test builds a
 * semicolon-separated script of waits, clicks, key presses, touches and show requests, runs it
 * with Play, and then inspects the captured output. Checks work on the status lines beginning
 * "[screen" and on lines that show requests print. Sequence checks that patterns appear in order,
 * and Hero reads position and direction from a status line. Some tests call Run twice on one Play,
 * so the second process starts from the prefs the first one left in the shared working directory.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test for each job of the game, played through the host as a player plays it.</summary>
public class JobTests
{
    /// <summary>Each pattern is found in a later status line than the one before it.</summary>
    static void Sequence(Play p, params string[] patterns)
    {
        // Greedy in-order match: i advances only when the current status contains the next
        // pattern, so one status line satisfies at most one pattern, and unrelated lines in
        // between are skipped. With patterns A, B and statuses [A, A, B], i goes to 1 on the first
        // line, stays at 1 on the second and reaches 2 on the third.
        int i = 0;
        foreach (string status in p.Statuses)
            if (i < patterns.Length && status.Contains(patterns[i])) i++;
        // On failure the message names the first unmatched pattern and appends the whole output.
        Assert.True(i == patterns.Length, "missing " + (i < patterns.Length ? patterns[i] : "") + "\n" + p.Output);
    }

    /// <summary>
    /// Reads x, y and direction from the text after "hero (". For "hero (16.0, 32.0) dir 1",
    /// dropping commas and the closing parenthesis and splitting on spaces gives "16.0", "32.0",
    /// "dir", "1", so w[0], w[1] and w[3] are x, y and dir, and the word "dir" at index 2 is
    /// skipped.
    /// </summary>
    static float[] Hero(string status)
    {
        string[] w = status.Substring(status.IndexOf("hero (") + 6).Replace(",", "").Replace(")", "").Split(' ');
        return new[] { float.Parse(w[0]), float.Parse(w[1]), float.Parse(w[3]) };
    }

    /// <summary>
    /// Reaches Home, starts level 1 and waits 5 seconds, longer than the 3.93 s run the Finish test
    /// expects, so the script ends on the Results screen.
    /// </summary>
    const string FinishLevel1 = "wait 1;click Play;wait 5";

    [Fact]
    public void Start_ShowsHomeAfterAMomentWithMusic()
    {
        Play p = new Play().Run("wait 0.75;show MusicManager;wait 0.1");
        // The first status comes before any screen is shown, marked "-".
        Assert.StartsWith("[screen -]", p.Statuses[0]);
        Assert.StartsWith("[screen Home]", p.Last);
        Assert.Contains("playing", p.Line("MusicManager:"));
    }

    [Fact]
    public void Menus_GoToAndBackAndEscape()
    {
        // Settings is expected twice in a row because Sequence needs a separate status line for
        // each pattern, so at least two Settings statuses must come before the final Home that
        // Escape returns to.
        Play p = new Play().Run("wait 1;click Settings;click Back;click Settings;press Escape;release Escape;wait 0.05");
        Sequence(p, "[screen Home]", "[screen Settings]", "[screen Home]", "[screen Settings]", "[screen Settings]", "[screen Home]");
    }

    [Fact]
    public void LevelSelect_LocksLevelsAboveTheUnlockedOne()
    {
        // Finishing level 1 unlocks level 2 only, so the click on Level 3 must leave the
        // LevelSelect screen in place, as the fourth pattern checks, while Level 2 starts a run.
        Play p = new Play().Run(FinishLevel1 + ";click Menu;wait 0.5;click Level 3;wait 0.1;click Level 2;wait 0.1;click Pause;click Quit;wait 0.5;click Back;click Play");
        Sequence(p, "[screen Hud] level 1", "[screen LevelSelect]", "buttons: Level 1, Level 2, Back", "[screen LevelSelect] level 1",
            "[screen Hud] level 2", "[screen Home]", "[screen _LevelSelect]");
    }

    [Fact]
    public void LevelStart_BuildsTheLevelAndTheHud()
    {
        Play p = new Play().Run("wait 1;click Play;show Door;show Level digit 1;show Level digit 2;wait 1.5;show Timer digit 2");
        // Statuses[1] is the first status after Play: the hero starts at (16, 32) facing right.
        Assert.Contains("hero (16.0, 32.0) dir 1", p.Statuses[1]);
        Assert.Contains("active at (320.0, 24.0)", p.Line("Door:"));
        Assert.Contains("sprite 1 ", p.Line("Level digit 1:"));
        Assert.Contains("inactive", p.Line("Level digit 2:"));
        Assert.Contains("sprite 1 ", p.Line("Timer digit 2:"));
        // After 1.5 s the hero has come down from y 32 and settled at y 24.
        Assert.Equal(24, Hero(p.Last)[1]);
    }

    [Fact]
    public void Hero_WalksTurnsJumpsAndReversesAtWalls()
    {
        Play p = new Play().Run("wait 1;click Play;wait 1;show Cameras;press LeftArrow;release LeftArrow;wait 0.5;touch 100 900;lift;"
            + "touch 100 100;lift;wait 0.3;press RightArrow;release RightArrow;wait 0.3;wait 1;touch 500 100;lift;wait 0.3;show Cameras");
        // The indexes below pick particular status lines of this script, so adding or removing
        // commands shifts them.
        string[] s = p.Statuses;
        // After a second of play the hero has walked right past x 80 with direction 1.
        Assert.True(Hero(s[2])[0] > 80 && Hero(s[2])[2] == 1);
        Assert.Equal(-1, Hero(s[6])[2]);
        Assert.Equal(-1, Hero(s[8])[2]);
        Assert.Equal(1, Hero(s[11])[2]);
        // A y above the resting 24 shows that a touch made the hero jump.
        Assert.True(Hero(s[14])[1] > 40);
        Assert.True(Hero(s[18])[1] > 40);
        // A hero turned left soon after the start reaches the left wall and comes back with
        // direction 1 within 1.5 s.
        Play wall = new Play().Run("wait 1;click Play;wait 0.3;press LeftArrow;release LeftArrow;wait 1.5");
        Assert.Equal(1, Hero(wall.Last)[2]);
        // The first and last Cameras lines differ, so the cameras moved during the run.
        Assert.NotEqual(p.Line("Cameras:"), p.Lines("Cameras:")[0]);
    }

    [Fact]
    public void Finish_GivesAwesomeTimeBestUnlockAndScore()
    {
        Play p = new Play().Run(FinishLevel1 + ";show Title;show Score;show Best");
        Assert.Contains("\"AWESOME!\"", p.Line("Title:"));
        Assert.Contains("\"00:03:93\"", p.Line("Score:"));
        // The best time shows "-" on the first finish, because it is read before this run is
        // stored.
        Assert.Contains("\"-\"", p.Line("Best:"));
        // A time of 3.93 s is submitted as 3930, in step with 12.345 s giving 12340 in RuleTests.
        Assert.Contains("Google Play: submit score 3930 to leaderboard_1", p.Output);
        // This second run reads the prefs saved by the first, so Best now holds 00:03:93 and the
        // level list includes Level 2.
        p.Run("wait 1;click Play;click Level 1;wait 5;show Best");
        Assert.Contains("\"00:03:93\"", p.Line("Best:"));
        Assert.Contains("Level 2", p.Statuses[1]);
    }

    [Fact]
    public void AfterARun_NextPrevRetryAndMenu()
    {
        // Level 2 kills a hero who never jumps, so within its 3.5 s of waiting the run ends on the
        // Results screen with GAME OVER, which is the title shown when the script checks it.
        Play p = new Play().Run(FinishLevel1 + ";click Retry;wait 0.5;wait 5;click Next;wait 0.5;wait 3;show Title;click Prev;wait 0.5;wait 5;click Menu;wait 0.5");
        Sequence(p, "[screen Results] level 1", "[screen Hud] level 1 time 0.", "[screen Results] level 1", "[screen Hud] level 2",
            "[screen Results] level 2", "[screen Hud] level 1", "[screen Results] level 1", "[screen LevelSelect]");
        Assert.Contains("\"GAME OVER\"", p.Line("Title:"));
    }

    [Fact]
    public void Pause_StopsTheRunUntilResumedAndOnBackground()
    {
        Play p = new Play().Run("wait 1;click Play;wait 1;click Pause;wait 1;click Resume;wait 0.5;background");
        string[] s = p.Statuses;
        Assert.Contains("+paused", s[3]);
        // The first 40 characters of a status stand for the run's state: equal across the paused
        // second means nothing advanced.
        Assert.Equal(s[3].Substring(0, 40), s[4].Substring(0, 40));
        Assert.DoesNotContain("+paused", s[6]);
        // Different after Resume, so the run is moving again.
        Assert.NotEqual(s[5].Substring(0, 40), s[6].Substring(0, 40));
        // Sending the app to the background pauses the run by itself.
        Assert.Contains("+paused", s[7]);
    }

    [Fact]
    public void Settings_AreAppliedAndKeptAcrossStarts()
    {
        // Each click turns its option off; the jump sound then plays at volume 0.
        Play p = new Play().Run("wait 1;click Settings;click Music;click Sounds;click Vibration;click Flashes;wait 0.1;show MusicManager;show Hero jumps");
        Assert.Contains("silent", p.Line("MusicManager:"));
        Assert.Contains("volume 0", p.Line("Hero jumps:"));
        // A second process in the same directory still shows all four options off and the music
        // silent, so the settings were saved.
        p.Run("wait 1;click Settings;show Music check;show Sounds check;show Vibration check;show Flashes check;show MusicManager");
        foreach (string check in new[] { "Music", "Sounds", "Vibration", "Flashes" }) Assert.Contains("inactive", p.Line(check + " check:"));
        Assert.Contains("silent", p.Line("MusicManager:"));
    }

    [Fact]
    public void Ads_BannerInMenusOnlyAndRemoveAdsUnpaid()
    {
        Play p = new Play().Run("wait 2.5;click Remove ads;wait 0.1;click Play;wait 1");
        string o = p.Output;
        // The banner shows in the menus and is hidden only after recording starts with the run.
        Assert.True(o.IndexOf("AdMob: show banner") < o.IndexOf("start recording") && o.IndexOf("start recording") < o.IndexOf("AdMob: hide banner"));
        Assert.Contains("Billing: purchase remove_ads: not paid", o);
        // The unpaid purchase leaves the Remove ads button in a later status.
        Assert.Contains("Remove ads", p.Statuses[2]);
    }

    [Fact]
    public void Services_ShareRateLeaderboardsVideoAndQuitDialog()
    {
        Play p = new Play().Run("wait 1;click Leaderboards;click Achievements;click Rate;click More games;click Everyplay;click Play;wait 5;"
            + "click Share on Facebook;click Share on Twitter;click Leaderboard;click Replay video;click Menu;wait 0.5;click Back;"
            + "press Escape;release Escape;wait 0.1;answer 1;click Quit game;answer 0;wait 1");
        // Each service call is checked only through the line it logs to the output.
        foreach (string line in new[] { "Google Play: show leaderboards", "Google Play: show achievements",
            "OpenURL: https://play.google.com/store/apps/details?id=com.example.tinyhero", "OpenURL: http://dorlalia.com/more/", "Everyplay: show",
            "caption=I+finished+Tiny+Hero+level+1+in+00%3A03%3A93&link=https%3A%2F%2Fplay.google.com",
            "Share (twi): I finished Tiny Hero level 1 in 00:03:93 https://play.google.com/store/apps/details?id=com.example.tinyhero",
            "Google Play: show leaderboard leaderboard_1", "Everyplay: play last recording", "Popup: Quit game?" })
            Assert.Contains(line, p.Output);
        // The trailing space in "[screen Home] " matches only a status without a popup suffix, so
        // the pattern shows that answer 1 closed the quit popup before Quit game opened it again.
        Sequence(p, "[screen Home +popup Quit game?]", "[screen Home] ", "[screen Home +popup Quit game?]");
        Assert.Equal(21, p.Statuses.Length);
        // The status count is fixed for this script, and status 18 lists no Gift button.
        Assert.DoesNotContain("Gift", p.Statuses[18]);
    }

    [Fact]
    public void Replay_ThumbnailShownOnResults()
    {
        Play p = new Play().Run(FinishLevel1 + ";show Video;show Replay");
        // On Results the Video material is plain white and textured with the first recording's
        // thumbnail.
        Assert.Contains("material RGBA(1.00, 1.00, 1.00, 1.00) texture thumbnail1.png", p.Line("Video:"));
        Assert.Contains("\"REPLAY\"", p.Line("Replay:"));
    }

    [Fact]
    public void ScreenFitting_SizesCamerasAndAnchorsTheHud()
    {
        Play p = new Play().Run("wait 1;click Play;show Main Camera;show Pause;screen 960 640;show Main Camera;show Pause");
        string[] cams = p.Lines("Main Camera:"), pause = p.Lines("Pause:");
        // At the default screen the main camera has size 120; after the change to 960×640 it has
        // size 80, and the Pause button moves by 40 in both x and y.
        Assert.Contains("size 120 ", cams[0]);
        Assert.Contains("at (-9930.0, 110.0)", pause[0]);
        Assert.Contains("size 80 ", cams[1]);
        Assert.Contains("at (-9890.0, 70.0)", pause[1]);
    }

    [Fact]
    public void SavedValues_TamperedReadAsDefaults()
    {
        Play p = new Play().Run(FinishLevel1);
        // Each prefs line is type, key and value separated by tabs.
        string[] lines = File.ReadAllLines(p.Prefs);
        // The placeholder keys are longer than the 15 characters SimpleEncrypt reads, so only the checksums can be seen to change.
        File.WriteAllLines(p.Prefs, lines.Select(l => l.StartsWith("string\tlevel_unlocked_checksum\t") || l.StartsWith("string\ttime_1_checksum\t") ? l + "x" : l));
        p.Run(FinishLevel1 + ";show Best");
        // With both checksums broken, the saved unlock and best time read as defaults: Play goes
        // straight to level 1 and Best shows "-".
        Assert.Contains("[screen Hud] level 1", p.Statuses[1]);
        Assert.Contains("\"-\"", p.Line("Best:"));
    }
}
