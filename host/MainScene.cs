// The Main scene, built in code: the objects and references that the game's scripts read from it.
// Art is blank placeholders; the user interface sits far to the left of the levels, under its own
// camera.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class MainScene
{
    /// <summary>
    /// Layer numbers, used both as a GameObject's layer and as bit positions in masks: Blocks 8
    /// gives the mask 1 &lt;&lt; 8 = 256, and Blocks with Platforms gives 256 | 512 = 768.
    /// </summary>
    const int Blocks = 8, Platforms = 9, Stops = 10, Door = 11, Kills = 12;
    /// <summary>
    /// The UI camera and the MenuManager root both sit at this x, so menu pages made at local
    /// position 0 under the root fall inside the UI camera's view and away from the main camera.
    /// </summary>
    const float UiX = -10000;
    static readonly Sprite blank = new Sprite { name = "blank" };
    /// <summary>
    /// Sprite i is named after digit i, so indexing this array by a digit gives that digit's
    /// sprite; the Timer gets it as its sprite set.
    /// </summary>
    static readonly Sprite[] digits = Enumerable.Range(0, 10).Select(i => new Sprite { name = i.ToString() }).ToArray();
    /// <summary>
    /// One material object is shared: the result screen's videoMaterial and the Video renderer's
    /// material are the same instance, so a change made through either is seen by both.
    /// </summary>
    static readonly Material video = new Material();
    /// <summary>
    /// Read when the type is initialised, from Levels/1.txt to Levels/20.txt beside the executable;
    /// index n - 1 holds level n, and a missing file makes the type initialiser throw, so no member
    /// of MainScene can then be used.
    /// </summary>
    static readonly string[] levelTexts = Enumerable.Range(1, 20).Select(n => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Levels", n + ".txt"))).ToArray();
    /// <summary>
    /// Each palette lists, in order, the first background, second background, foreground and flash
    /// colours; level n takes palettes[(n - 1) % 3], so level 5 gets the second palette.
    /// </summary>
    static readonly Color[][] palettes =
    {
        new[] { new Color(0.3f, 0.1f, 0.1f, 1), new Color(0.5f, 0.2f, 0.1f, 1), new Color(1, 0.9f, 0.7f, 1), Color.white },
        new[] { new Color(0.1f, 0.1f, 0.2f, 1), new Color(0.2f, 0.1f, 0.3f, 1), Color.white, new Color(0.6f, 0.9f, 1, 1) },
        new[] { new Color(0.05f, 0.2f, 0.1f, 1), new Color(0.1f, 0.3f, 0.3f, 1), new Color(0.8f, 1, 0.8f, 1), Color.green },
    };

    /// <summary>
    /// Without a parent, x and y are world coordinates; with one, they are relative to it. The
    /// active flag is applied before the caller adds any components, so an object made inactive
    /// receives its components while inactive.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, int layer = 0, bool active = true)
    {
        var g = new GameObject(name) { layer = layer };
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Gives an object a SpriteRenderer that shows the shared blank sprite.
    /// </summary>
    static void Look(GameObject g) { g.AddComponent<SpriteRenderer>().sprite = blank; }

    /// <summary>
    /// Returns the object rather than the collider so that calls can chain AddComponent. cx and cy
    /// offset the box from the object's position, and w and h are its full width and height.
    /// </summary>
    static GameObject Box(GameObject g, float cx, float cy, float w, float h, bool trigger = false)
    {
        var box = g.AddComponent<BoxCollider2D>();
        box.center = new Vector2(cx, cy);
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return g;
    }

    static TextMesh Text(string name, GameObject parent) { return Make(name, parent).AddComponent<TextMesh>(); }

    /// <summary>
    /// Each sound gets its own child under the Audio holder, carrying an AudioSource and an Sfx;
    /// the source is returned so it can be wired into the scripts that play it.
    /// </summary>
    static AudioSource Sound(GameObject sounds, string name)
    {
        GameObject g = Make(name, sounds);
        var source = g.AddComponent<AudioSource>();
        g.AddComponent<Sfx>();
        return source;
    }

    public static void Build()
    {
        GameObject sounds = Make("Audio");
        // Made first because the local Button function captures this source and gives it to every
        // button.
        AudioSource click = Sound(sounds, "Click");
        Make("SfxManager").AddComponent<SfxManager>();
        GameObject music = Make("MusicManager");
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicManager>();
        Make("ColorManager").AddComponent<ColorManager>();
        Make("TakeScreenshot").AddComponent<TakeScreenshot>();

        GameObject holder = Make("Cameras");
        // The holder, not the camera, is later handed to the hero as camTrans, so moving it
        // carries the main camera and its Background child along; the camera sits at the holder's
        // origin, at z -10.
        holder.transform.position = new Vector3(0, 0, -10);
        GameObject mainCam = Make("Main Camera", holder);
        mainCam.tag = "MainCamera";
        Camera cam = mainCam.AddComponent<Camera>();
        mainCam.AddComponent<CameraRumble>();
        mainCam.AddComponent<ColorChanger>().colorBg = true;
        GameObject background = Make("Background", mainCam);
        background.AddComponent<Renderer>();
        background.AddComponent<UVMover>();
        var sorting = background.AddComponent<ChangeSortingLayer>();
        sorting.layer = "Background";
        GameObject uiCamObject = Make("UI Camera");
        // The UI camera is not under the holder, so it stays put when the holder moves.
        uiCamObject.transform.position = new Vector3(UiX, 0, -10);
        Camera uiCam = uiCamObject.AddComponent<Camera>();
        // Both cameras are sized by one sizer; the landscape bounds are the portrait ones with
        // width and height swapped.
        var sizer = Make("CameraSizer").AddComponent<CameraSizer>();
        sizer.cameras = new[] { cam, uiCam };
        sizer.minSizePortrait = new Vector2(120, 180);
        sizer.maxSizePortrait = new Vector2(160, 240);
        sizer.minSizeLandscape = new Vector2(180, 120);
        sizer.maxSizeLandscape = new Vector2(240, 160);

        // Every button is a blank sprite with a 32 by 32 box and a single action, and all buttons
        // share the click sound.
        MyButton Button(string name, GameObject parent, MyButton.Actions action, string parameter = null)
        {
            GameObject g = Make(name, parent);
            Look(g);
            var b = Box(g, 0, 0, 32, 32).AddComponent<MyButton>();
            b.actions = new[] { new MyButton.ActionInfo { action = action, parameter = parameter } };
            b.click = click;
            return b;
        }

        // Pages are children of this root at local position 0, so all of them share the UI
        // camera's spot at x UiX.
        GameObject menus = Make("MenuManager", null, UiX);
        var menu = menus.AddComponent<MenuManager>();
        menu.gameName = "Tiny Hero";
        menu.droidAppId = "com.example.tinyhero";
        menu.droidUnityAds = "YOUR_UNITY_ADS_GAME_ID";
        menu.droidAdMob = "YOUR_ADMOB_BANNER_ID";
        menu.droidProducts = new[] { "remove_ads" };
        // The chained assignment sets both hashtag fields to the empty string.
        menu.droidHashtagsTwitter = menu.droidHashtagsFacebook = string.Empty;
        menu.font = new Font { material = new Material { mainTexture = new Texture() } };
        menu.font2 = new Font { material = new Material { mainTexture = new Texture() } };
        menu.droidShareTexture = new Texture2D { name = "share" };

        // The page names are the targets of GOTO actions: "_LevelSelect", "Settings" and "Home".
        GameObject Page(string name) { GameObject s = Make(name, menus); s.AddComponent<MenuScreen>(); return s; }

        GameObject home = Page("Home");
        // Play opens "_LevelSelect", one of the two level-select pages built alike further down.
        Button("Play", home, MyButton.Actions.GOTO, "_LevelSelect");
        Button("Settings", home, MyButton.Actions.GOTO, "Settings");
        Button("Leaderboards", home, MyButton.Actions.LEADERBOARDS);
        Button("Achievements", home, MyButton.Actions.ACHIEVEMENTS);
        Button("Rate", home, MyButton.Actions.RATE);
        Button("More games", home, MyButton.Actions.MORE_GAMES);
        Button("Remove ads", home, MyButton.Actions.REMOVE_ADS);
        Button("Everyplay", home, MyButton.Actions.EVERYPLAY_OPEN);
        // The gift sprites are named "gift update", "gift more games" and "gift review".
        Button("Gift", home, MyButton.Actions.GIFT).giftSprites = new[] { "update", "more games", "review" }.Select(n => new Sprite { name = "gift " + n }).ToArray();
        Button("Quit game", home, MyButton.Actions.QUIT_GAME).useShortcut = true;
        Button("Restore", home, MyButton.Actions.RESTORE).gameObject.AddComponent<PlatformHider>().hideOnDroid = true;
        Button("Leaderboards and achievements", home, MyButton.Actions.LEADERBOARDS_ACHIEVEMENTS).gameObject.AddComponent<PlatformHider>().hideOnDroid = true;

        GameObject settings = Page("Settings");
        // Each setting becomes a checkbox button with a "check" child that shows the blank sprite
        // and is stored as the button's check object.
        foreach (var (name, action) in new[] { ("Music", MyButton.Actions.MUTE_MUSIC), ("Sounds", MyButton.Actions.MUTE_SFX), ("Vibration", MyButton.Actions.VIBRATE), ("Flashes", MyButton.Actions.FLASHY) })
        {
            MyButton box = Button(name, settings, action);
            box.isCheckBox = true;
            box.check = Make(name + " check", box.gameObject);
            Look(box.check);
        }
        Button("Back", settings, MyButton.Actions.BACK).useShortcut = true;

        // Both level-select pages are built in the same way and differ only in name.
        foreach (string name in new[] { "_LevelSelect", "LevelSelect" })
        {
            GameObject select = Page(name);
            for (int id = 1; id <= 20; id++)
            {
                // Levels form a grid of 4 columns, 40 units apart, with rows going downward. For
                // id 6, the x is 5 % 4 * 40 = 40 and the y is -5 / 4 * 40 = -40, because integer
                // division truncates -5 / 4 to -1.
                GameObject g = Make("Level box " + id, select, (id - 1) % 4 * 40, -(id - 1) / 4 * 40);
                var levelBox = g.AddComponent<LevelBox>();
                levelBox.id = id;
                levelBox.button = Button("Level " + id, g, MyButton.Actions.SELECT_LEVEL);
                // Keeps the SELECT_LEVEL action, which has no parameter, and adds PLAY after it,
                // so one tap both selects and starts the level.
                levelBox.button.actions = new[] { levelBox.button.actions[0], new MyButton.ActionInfo { action = MyButton.Actions.PLAY } };
                levelBox.label = Text("Level " + id + " label", g).gameObject.AddComponent<BaseClass>();
                GameObject lockSprite = Make("Level " + id + " lock", g);
                Look(lockSprite);
                levelBox.lockSprite = lockSprite.AddComponent<BaseClass>();
            }
            Button("Back", select, MyButton.Actions.GOTO, "Home").useShortcut = true;
        }

        GameObject hud = Page("Hud");
        // The pause button is shared: the anchor places it here, and later the pause menu
        // (btnPause) and the Game (pauseButton) are given it too.
        MyButton pause = Button("Pause", hud, MyButton.Actions.PAUSE);
        var anchor = pause.gameObject.AddComponent<Anchor>();
        anchor.position = Anchor.Position.TOP_RIGHT;
        // The offset and offsetTo fields get the same value, so the button stays 40 units in from
        // the top-right corner of the UI camera's view.
        anchor.offset = anchor.offsetTo = new Vector3(-40, -40, 0);
        anchor.cam = uiCam;
        // Each hint is a blank sprite on the HUD page, returned as a BaseClass; the hero's touch
        // hints, the timer digits and the level digits are all made with it.
        BaseClass Hint(string name) { GameObject g = Make(name, hud); Look(g); return g.AddComponent<BaseClass>(); }
        BaseClass leftHint = Hint("Left hint"), rightHint = Hint("Right hint");
        var timer = Make("Timer", hud).AddComponent<Timer>();
        timer.sprites = digits;
        // Nine digit slots, numbered 0 to 8, are drawn from the ten digit sprites.
        timer.digits = Enumerable.Range(0, 9).Select(i => Hint("Timer digit " + i)).ToArray();
        BaseClass levelDigit1 = Hint("Level digit 1"), levelDigit2 = Hint("Level digit 2");

        // Made with Make, not Page, so the results object carries a ResultScreen and no
        // MenuScreen.
        GameObject results = Make("Results", menus);
        var result = results.AddComponent<ResultScreen>();
        result.title = Text("Title", results);
        result.level = Text("Result level", results);
        // Each blink starts disabled.
        TextBlink Blink(TextMesh text) { var b = text.gameObject.AddComponent<TextBlink>(); b.text = text; b.enabled = false; return b; }
        result.textScore = Text("Score", results);
        result.blinkScore = Blink(result.textScore);
        result.textBest = Text("Best", results);
        result.blinkBest = Blink(result.textBest);
        result.textReplay = Text("Replay", results);
        result.videoMaterial = video;
        result.videoEmpty = new Texture { name = "empty" };
        Make("Video", results).AddComponent<Renderer>().material = video;
        result.btnNext = Button("Next", results, MyButton.Actions.NEXT_LEVEL);
        result.btnPrev = Button("Prev", results, MyButton.Actions.PREV_LEVEL);
        Button("Retry", results, MyButton.Actions.PLAY);
        Button("Leaderboard", results, MyButton.Actions.LEADERBOARD);
        Button("Replay video", results, MyButton.Actions.EVERYPLAY_VIDEO);

        GameObject ending = Page("Ending");
        var jingle = ending.AddComponent<PlaySoundAfter>();
        jingle.src = Sound(sounds, "Ending jingle");
        jingle.seconds = 1;
        // Results and Ending each get their own Menu and share buttons.
        foreach (GameObject end in new[] { results, ending })
        {
            Button("Menu", end, MyButton.Actions.QUIT);
            Button("Share on Facebook", end, MyButton.Actions.SHARE_SCORE_FB);
            Button("Share on Twitter", end, MyButton.Actions.SHARE_SCORE_TW);
        }

        // Made inactive, so the pause menu is hidden at start.
        GameObject pauseObject = Make("PauseMenu", menus, 0, 0, 0, false);
        pauseObject.AddComponent<Animator>();
        menu.pauseMenu = pauseObject.AddComponent<PauseMenu>();
        menu.pauseMenu.btnPause = pause.gameObject;
        Button("Resume", pauseObject, MyButton.Actions.RESUME);
        Button("Quit", pauseObject, MyButton.Actions.QUIT);

        GameObject heroObject = Make("Hero");
        heroObject.AddComponent<Animator>();
        heroObject.AddComponent<Rigidbody2D>();
        Look(heroObject);
        // The box centre sits 10 units above the object's position and the box is 18 units tall,
        // so it spans from 1 to 19 units above the position.
        var hero = Box(heroObject, 0, 10, 8, 18).AddComponent<MyPlayer>();
        hero.blockMask = 1 << Blocks;
        hero.platformMask = 1 << Platforms;
        // 256 | 512 = 768: the blocks and platforms masks together; the Stops layer is in neither
        // of the hero's masks.
        hero.combinedMask = (1 << Blocks) | (1 << Platforms);
        hero.camTrans = holder.transform;
        hero.cam = cam;
        hero.gameOver = Sound(sounds, "Hero dies");
        hero.jump = Sound(sounds, "Hero jumps");
        hero.turn = Sound(sounds, "Hero turns");
        hero.end = Sound(sounds, "Hero ends");
        // The oil objects are made at the top level of the scene, not under the hero.
        Oil Oil(string name) { GameObject g = Make(name); Look(g); return g.AddComponent<Oil>(); }
        hero.oil1 = Oil("Oil left");
        hero.oil2 = Oil("Oil right");
        hero.btnLeft = leftHint;
        hero.btnRight = rightHint;

        GameObject gameRoot = Make("Game");
        var game = gameRoot.AddComponent<Game>();
        game.player = hero;
        game.timer = timer;
        game.pauseButton = pause;
        game.digit1 = levelDigit1;
        game.digit2 = levelDigit2;
        // The door is an inactive trigger on the Door layer, 12 by 20, raised 10 units so that its
        // bottom edge sits at the object's position.
        GameObject door = Make("Door", gameRoot, 0, 0, Door, false);
        Look(door);
        game.door = Box(door, 0, 10, 12, 20, true).AddComponent<BaseClass>();

        // A single boss object, made inactive, is shared by every level.
        GameObject bossObject = Make("Boss", gameRoot, 0, 0, Kills, false);
        Look(bossObject);
        var boss = Box(bossObject, 0, 16, 28, 32, true).AddComponent<BossMan>();
        boss.layerMask = 1 << Blocks;
        boss.fall = Sound(sounds, "Boss lands");
        GameObject target = Make("Boss target", gameRoot, 0, 0, 0, false);
        Look(target);
        boss.target = target.AddComponent<BaseClass>();

        // These two sources are shared by all ghosts and all goops through the setup of their
        // originals.
        AudioSource shoot = Sound(sounds, "Shot"), drip = Sound(sounds, "Drip");
        // Each pool is a spawner object with one inactive original child on the given layer; setup
        // receives both the object and its new component before the original and the amount are
        // handed to the Spawner.
        Spawner Pool<T>(string name, int amount, int layer, Action<GameObject, T> setup) where T : Spawnable, new()
        {
            GameObject s = Make(name + " spawner", gameRoot);
            GameObject original = Make(name, s, 0, 0, layer, false);
            Look(original);
            T spawnable = original.AddComponent<T>();
            setup(original, spawnable);
            var spawner = s.AddComponent<Spawner>();
            spawner.original = spawnable;
            spawner.amount = amount;
            return spawner;
        }

        // The Box helper's return value is discarded, because setup is an Action.
        game.blockSpawner = Pool<Spawnable>("Block", 400, Blocks, (g, s) => Box(g, 0, 0, 16, 16).AddComponent<ColorChanger>());
        game.platformSpawner = Pool<Platform>("Platform", 12, Platforms, (g, s) => { Box(g, 0, 0, 16, 16).AddComponent<ColorChanger>(); s.layerMask = (1 << Blocks) | (1 << Stops); });
        // Stop blocks have a box but a hidden sprite. Platforms and walkers include Stops in their
        // masks, and the hero does not.
        game.stopSpawner = Pool<Spawnable>("Stop", 12, Stops, (g, s) => Box(g, 0, 0, 16, 16).GetComponent<SpriteRenderer>().enabled = false);
        game.spikeSpawner = Pool<Spawnable>("Spike", 24, Kills, (g, s) => Box(g, 0, 0, 12, 6, true));
        game.ballSpawner = Pool<MonsterBall>("Ball", 6, Kills, (g, s) => { Box(g, 0, 0, 14, 14, true); s.layerMask = 1 << Blocks; });
        // Shared by plain monsters and ghosts. Its declared type lets the Monster pool below infer
        // T without naming it.
        Action<GameObject, Monster> walker = (g, s) => { Box(g, 0, 8, 12, 12, true); s.layerMask = (1 << Blocks) | (1 << Stops); };
        game.monsterSpawner = Pool("Monster", 8, Kills, walker);
        game.ghostSpawner = Pool<Monster>("Ghost", 6, Kills, (g, s) => { walker(g, s); s.canShoot = true; s.shoot = shoot; });
        game.bulletSpawner = Pool<Bullet>("Bullet", 12, Kills, (g, s) => Box(g, 0, 0, 6, 4, true));
        // Goop stays on layer 0 and has no box; the drops it makes come from the Drop pool on the
        // Kills layer.
        game.goopSpawner = Pool<Goop>("Goop", 6, 0, (g, s) => s.shoot = drip);
        game.dropSpawner = Pool<GoopDrop>("Drop", 12, Kills, (g, s) => Box(g, 0, 0, 6, 6, true));
        game.flameSpawner = Pool<FlameWheel>("Flame wheel", 6, 0, (g, s) =>
        {
            s.flames = Enumerable.Range(1, 3).Select(i =>
            {
                // The three flames sit 14, 28 and 42 units above the wheel's centre, each a 10 by
                // 10 trigger on the Kills layer, while the wheel itself stays on layer 0.
                GameObject flame = Make("Flame", g, 0, i * 14, Kills);
                Look(flame);
                return Box(flame, 0, 0, 10, 10, true).AddComponent<BaseClass>();
            }).ToArray();
        });

        // Twenty inactive Level objects, where level n reads levelTexts[n - 1] and the palette of
        // its turn in the cycle.
        game.levels = Enumerable.Range(1, 20).Select(n =>
        {
            var level = Make("Level " + n, gameRoot, 0, 0, 0, false).AddComponent<Level>();
            level.level = new TextAsset(levelTexts[n - 1]);
            level.boss = boss;
            Color[] p = palettes[(n - 1) % palettes.Length];
            level.colorBg1 = p[0];
            level.colorBg2 = p[1];
            level.colorFg = p[2];
            level.colorFlash = p[3];
            return level;
        }).ToArray();
    }
}
