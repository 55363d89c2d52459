/*
 * Checks game rules directly against the live Main scene inside the test process. Each test loads
 * a level with World.Start, reaches into the game's static and singleton state, advances frames
 * with World.Run and captures console output to see service calls. Because the scene and many
 * settings are static, several tests put back what they change, such as sign-in state, flashes,
 * the paid flag and the gift state, so that later tests start from defaults.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs and rules that need the game's state at hand, run in this process on the Main scene.</summary>
public class RuleTests
{
    /// <summary>
    /// These are properties, so they always follow whichever scene World.Start loaded last.
    /// </summary>
    static Game game { get { return Game.instance; } }
    static MyPlayer hero { get { return game.player; } }

    static void ShowResults() { MenuManager.instance.ShowScreen("Results"); }

    // Hazards

    [Fact]
    public void Hazards_EachKillsTheHeroOnContact()
    {
        // Bullets and drops are placed 8 units above the hero and flames 4 below him. The boss is
        // moved and activated instead of spawned, and its null return is ignored.
        foreach (Func<GameObject> hazard in new Func<GameObject>[] {
            () => World.Spawn(game.spikeSpawner, hero.transform.position), () => World.Spawn(game.ballSpawner, hero.transform.position),
            () => World.Spawn(game.monsterSpawner, hero.transform.position), () => World.Spawn(game.bulletSpawner, hero.transform.position + new Vector3(0, 8, 0)),
            () => World.Spawn(game.dropSpawner, hero.transform.position + new Vector3(0, 8, 0)), () => World.Spawn(game.flameSpawner, hero.transform.position - new Vector3(0, 4, 0)),
            () => { game.levels[0].boss.transform.position = hero.transform.position; game.levels[0].boss.gameObject.SetActive(true); return null; } })
        {
            // Starting inside the loop gives each hazard a fresh level.
            World.Start(1);
            MenuManager.vibrate = true;
            hazard();
            string output = World.Capture(() => World.Run(0.1f));
            Assert.True(game.gameOver && !game.levelCompleted);
            Assert.Contains("Vibrate", output);
            // An intensity above 5 shows that the camera shake was triggered.
            Assert.True(CameraRumble.instance.intensity > 5);
        }
    }

    [Fact]
    public void Hazards_LevelsKillAHeroWhoNeverJumps()
    {
        foreach (int level in new[] { 2, 4, 7, 8 })
        {
            World.Start(level);
            // Up to 600 frames, 10 s, with no input; the loop stops early once the hero dies.
            for (int i = 0; i < 600 && !game.gameOver; i++) World.Run(1 / 60f);
            Assert.True(game.gameOver && !game.levelCompleted, "level " + level);
        }
    }

    [Fact]
    public void Hazards_GhostFacingTheHeroShoots()
    {
        World.Start(8);
        // Single fails unless level 8 has exactly one monster that can shoot.
        Monster ghost = UnityEngine.Object.FindObjectsOfType<Monster>().Single(m => m.canShoot);
        bool shot = false;
        for (int i = 0; i < 400 && !shot; i++)
        {
            // The hero is put back 80 units left of the ghost at y 24 before each frame, for up to
            // 400 frames, until a Bullet exists.
            hero.transform.position = new Vector3(ghost.transform.position.x - 80, 24, 0);
            World.Run(1 / 60f);
            shot = UnityEngine.Object.FindObjectsOfType<Bullet>().Length > 0;
        }
        Assert.True(shot);
    }

    // Level end and game over

    [Fact]
    public void GameOver_NextOnlyWhenTheNextLevelIsUnlocked()
    {
        foreach (bool unlocked in new[] { false, true })
        {
            // The false pass runs before levelUnlocked is raised to 3.
            if (unlocked) MenuManager.levelUnlocked = 3;
            World.Start(2);
            game.GameOver();
            // 1.1 s lets the results screen appear.
            World.Run(1.1f);
            Assert.Equal("GAME OVER", ResultScreen.instance.title.text);
            Assert.Equal(unlocked, ResultScreen.instance.btnNext.gameObject.activeSelf);
        }
    }

    [Fact]
    public void Finish_Level20EndsOnTheEndingScreen()
    {
        World.Start(20);
        // Putting the hero on the door of level 20 finishes it; 1.2 s later Ending is current
        // instead of Results.
        hero.transform.position = game.door.transform.position;
        World.Run(1.2f);
        Assert.Equal("Ending", MenuManager.instance.currentScreen);
    }

    [Fact]
    public void Score_SentInHundredthsOnlyWhenSignedIn()
    {
        foreach (bool signedIn in new[] { true, false })
        {
            World.Start(3);
            GooglePlayConnection.state = signedIn ? GPConnectionState.STATE_CONNECTED : GPConnectionState.STATE_DISCONNECTED;
            // 12.345 s gives the submitted 12340.
            game.time = 12.345f;
            string output = World.Capture(game.EndLevel);
            Assert.Equal(signedIn, output.Contains("Google Play: submit score 12340 to leaderboard_3"));
        }
        // Left connected for the tests that follow.
        GooglePlayConnection.state = GPConnectionState.STATE_CONNECTED;
    }

    // Results screen: rate prompt, interstitials, thumbnail

    [Fact]
    public void RatePrompt_At20_50_90_140ThenEvery60UntilDeclined()
    {
        World.Start(1);
        // With no show_rate key, the first prompt comes at 20 plays.
        PlayerPrefs.DeleteKey("show_rate");
        foreach (int plays in new[] { 19, 20, 50, 90, 140, 200, 259, 260, 1000 })
        {
            MenuManager.totalPlays = plays;
            string output = World.Capture(ShowResults);
            // The prompt shows at 20, 50, 90 and 140, then at 200, the next mark stored after
            // answer 1 at 140, and at 260. It does not show at 19 or 259, nor at 1000, because
            // answer 2 at 260 stores -1 and stops further prompts.
            Assert.Equal(plays != 19 && plays != 259 && plays != 1000, output.Contains("Popup: Support indie games!"));
            if (AndroidPopUp.open != null) AndroidPopUp.open.Answer(plays == 260 ? 2 : 1);
            if (plays == 140) Assert.Equal(200, PlayerPrefs.GetInt("show_rate"));
        }
        Assert.Equal(-1, PlayerPrefs.GetInt("show_rate"));
    }

    [Fact]
    public void Interstitial_OnEveryThirdQualifyingResultsScreen()
    {
        World.Start(1);
        // -1 keeps the rate popup out of the way of the ads.
        PlayerPrefs.SetInt("show_rate", -1);
        ResultScreen.count = 3;
        MenuManager.totalPlays = 10;
        string ads = string.Concat(Enumerable.Range(0, 4).Select(i => World.Capture(ShowResults).Contains("AdBuddiz: show ad") ? "A" : "-"));
        // With count starting at 3, an ad shows on the first of four screens and again on the
        // fourth, every third one.
        Assert.Equal("A--A", ads);
        MenuManager.totalPlays = 1;
        // With one play, three results screens show no ad at all.
        Assert.DoesNotContain("show ad", World.Capture(() => { ShowResults(); ShowResults(); ShowResults(); }));
    }

    [Fact]
    public void Purchase_OnlyAPaidOneRemovesAds()
    {
        World.Start(1);
        var store = SA_Singleton<AndroidInAppPurchaseManager>.instance;
        store.purchase("remove_ads");
        // Starting a purchase alone leaves ads on.
        Assert.False(MenuManager.adsDisabledReal);
        store.dispatch(AndroidInAppPurchaseManager.ON_PRODUCT_PURCHASED, new BillingResult(true));
        // Only a successful purchase result turns ads off and stores removed_ads as 1 in the
        // encrypted prefs; both are reset afterwards.
        Assert.True(MenuManager.adsDisabledReal);
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("removed_ads"));
        MenuManager.adsDisabled = false;
        EncryptedPlayerPrefs.DeleteKey("removed_ads");
    }

    [Fact]
    public void Replay_ErrorAfterEveryRetryFails()
    {
        World.Start(1);
        // With no thumbnail path, the results screen logs a failed attempt five times and then
        // shows ERROR.
        MenuManager.thumbnailPath = null;
        string output = World.Capture(ShowResults);
        Assert.Equal("ERROR", ResultScreen.instance.textReplay.text);
        Assert.Equal(5, output.Split('\n').Count(l => l.StartsWith("Everyplay: no thumbnail")));
    }

    [Fact]
    public void Gift_ButtonShownAndClickedWhenGiftizHasOne()
    {
        World.Start(1);
        // With the MORE_GAMES state, the Gift button uses that sprite on Home.
        GiftizBinding.giftizButtonState = GiftizBinding.GiftizButtonState.MORE_GAMES;
        MenuManager.instance.ShowScreen("Home");
        World.Run(0.1f);
        GameObject gift = GameObject.Find("Gift");
        Assert.Equal("gift more games", gift.GetComponent<SpriteRenderer>().sprite.name);
        // The click is simulated by sending the mouse-up message; the state is reset before the
        // frames that log the click.
        gift.SendMessage("OnMouseUpAsButton");
        GiftizBinding.giftizButtonState = GiftizBinding.GiftizButtonState.NONE;
        Assert.Contains("Giftiz: button clicked", World.Capture(() => World.Run(0.05f)));
    }

    // Colours

    [Fact]
    public void Colours_BackgroundSwingsWithFlashesWhileOnAndForegroundApplied()
    {
        foreach (bool flashes in new[] { true, false })
        {
            World.Start(1);
            MenuManager.flashes = flashes;
            bool flashed = false, inside = true;
            for (int i = 0; i < 600; i++)
            {
                World.Run(1 / 60f);
                Color c = Camera.main.backgroundColor;
                // Over 600 frames, green above 0.5 marks a flash, while red staying between 0.3
                // and 0.5, with a small tolerance, marks the swing without flashes.
                flashed |= c.g > 0.5f;
                inside &= c.r >= 0.299f && c.r <= 0.501f;
                // By frame 60 the blocks carry the level's foreground colour.
                if (i == 60) Assert.True(GameObject.Find("Block").GetComponent<SpriteRenderer>().color == game.levels[0].colorFg);
            }
            Assert.Equal(flashes, flashed);
            Assert.Equal(!flashes, inside);
        }
        MenuManager.flashes = true;
        World.Start(1);
        SpriteRenderer faded = GameObject.Find("Block").GetComponent<SpriteRenderer>();
        faded.color = new Color(1, 1, 1, 0.5f);
        // keepAlpha makes a block keep its alpha of 0.5 after a colour update.
        faded.GetComponent<ColorChanger>().keepAlpha = true;
        World.Run(1 / 60f);
        Assert.Equal(0.5f, faded.color.a);
    }

    // Physics and pools

    [Fact]
    public void Falling_SameDropAt60And120FramesASecond()
    {
        foreach (Func<Transform> body in new Func<Transform>[] { () => hero.transform, () => World.Spawn(game.ballSpawner, Vector3.zero).transform,
            () => { game.levels[0].boss.gameObject.SetActive(true); return game.levels[0].boss.transform; } })
        {
            float[] drops = new[] { 60, 120 }.Select(fps =>
            {
                World.Start(1);
                Transform t = body();
                t.position = new Vector3(100, 300, 0);
                // A quarter second from y 300: 15 frames at 60 fps, 30 at 120 fps. Drops must
                // exceed 5 units and agree within 0.01, so falling does not depend on frame rate.
                for (int i = 0; i < fps / 4; i++) Engine.Frame(1f / fps);
                return 300 - t.position.y;
            }).ToArray();
            Assert.True(drops[0] > 5);
            Assert.Equal(drops[0], drops[1], 0.01f);
        }
    }

    [Fact]
    public void Platform_CarriesTheHeroAndReversesAtItsStop()
    {
        World.Start(5);
        // Level 5 has one brain platform leading three children.
        Platform brain = UnityEngine.Object.FindObjectsOfType<Platform>().Single(p => p.brain);
        Assert.Equal(3, brain.children.Count);
        // The hero is placed 24 units right of the brain and 8 above it, so he lands on the group.
        hero.transform.position = brain.transform.position + new Vector3(24, 8, 0);
        World.Run(0.1f);
        Assert.Contains(hero.currentPlatform, brain.children.Append(brain));
        // The third child sits 48 units right of the brain.
        Assert.Equal(brain.transform.position.x + 48, brain.children[2].transform.position.x, 1);
        float max = brain.transform.position.x;
        for (int i = 0; i < 90; i++)
        {
            World.Run(1 / 60f);
            max = Math.Max(max, brain.transform.position.x);
        }
        // Over 90 frames the brain's furthest x falls between 127.3 and 128.7, and by the end it
        // has moved back from there.
        Assert.InRange(max, 127.3f, 128.7f);
        Assert.True(brain.transform.position.x < max);
        var lists = game.platformSpawner.list.Select(p => ((Platform)p).children).Append(brain.children).ToArray();
        // Distinct compares the lists by reference, so no pooled platform shares a child list with
        // another platform or with the brain.
        Assert.Equal(lists.Length, lists.Distinct().Count());
    }

    [Fact]
    public void Overlaps_TouchingBoxesOverlapApartOnesDont()
    {
        BaseClass Box(float x)
        {
            var g = new GameObject("box");
            g.AddComponent<BoxCollider2D>().size = new Vector2(10, 10);
            g.transform.position = new Vector3(x, 0, 0);
            return g.AddComponent<BaseClass>();
        }
        // A 10-wide box at 0 spans -5 to 5 and one at 10 spans 5 to 15, so touching edges count as
        // an overlap, while at 10.5 a gap of 0.5 does not.
        Assert.True(Box(0).Overlaps(Box(10)));
        Assert.False(Box(0).Overlaps(Box(10.5f)));
    }
}
