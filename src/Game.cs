/*
 * Runs one level from start to finish. Play starts it unless a game has ended, in which case it
 * asks for a reload. Update adds to time while running. Either GameOver or EndLevel latches
 * gameOver, captures a thumbnail and restores timeScale. A one-second coroutine then stops
 * recording, hides the level and shows the next screen. The static 1-based level picks both
 * levels[level-1] and the leaderboard keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Game : BaseClass {
  public static Game instance;
  public bool started;
  public GameObject swipe;
  public static bool firstRow;
  public Font font;

  static bool firstTime = true;

  public bool gameOver;
  public bool levelCompleted;

  public Timer timer;

  public MyPlayer player;

  public int testPart;

  public BaseClass pauseButton;

  /// <summary>
  /// Indexed as levels[level-1], so values start at 1.
  /// </summary>
  public static int level = 0;

  public static List<List<List<int>>> parts = new List<List<List<int>>>();
  public static List<List<List<int>>> partsUse = new List<List<List<int>>>();

  public Level[] levels;

  public float time;

  public Spawner blockSpawner;
  public Spawner platformSpawner;
  public Spawner stopSpawner;
  public Spawner spikeSpawner;
  public Spawner ballSpawner;
  public Spawner monsterSpawner;
  public Spawner ghostSpawner;
  public Spawner bulletSpawner;
  public Spawner goopSpawner;
  public Spawner dropSpawner;
  public Spawner flameSpawner;

  public BaseClass door;
  public BaseClass digit1;
  public BaseClass digit2;

  /// <summary>
  /// False whenever timeScale is not exactly 1, which stops the clock.
  /// </summary>
  public bool running {
    get {
      return started && Time.timeScale == 1 && !gameOver;
    }
  }

	// Use this for initialization
  void Awake() {
    player.gc.SetActive(false);

    Application.targetFrameRate = 60;

    instance = this;
  }

  public AudioSource negative;

  public void Play() {
    MenuManager.autoScreen = "LevelSelect";

    // After a finished run, the menu reloads with autoStart set instead of restarting in place.
    if (gameOver) {
      MenuManager.autoStart = true;
      MenuManager.instance.Reload();
    }
    else {
    MenuManager.thumbnailPath = null;

    Everyplay.StartRecording();
    
    started = true;
    MenuManager.instance.ShowScreen("Hud");

    ColorManager.instance.level = levels[level-1];

    levels[level-1].gc.SetActive(true);

    player.gc.SetActive(true);

    time = 0;

    // The level number is shown as two digit sprites: level 12 uses sprites 1 and 2, and level 7
    // hides digit2 and shows 7.
    if (level < 10) {
      digit2.gc.SetActive(false);
    }
    else digit2.sc.sprite = timer.sprites[level/10];

    digit1.sc.sprite = timer.sprites[level%10];
    }
	}

  IEnumerator CoThumb() {
    yield return new WaitForSeconds(0.1f);

    Everyplay.TakeThumbnail();
  }

  public void GameOver() {
    // Whichever of GameOver and EndLevel runs first wins, and the other returns here.
    if (gameOver) return;

    StartCoroutine(CoThumb());

    gameOver = true;
    pauseButton.gc.SetActive(false);
    // Restoring timeScale lets the scaled one-second WaitForSeconds in the coroutine actually
    // elapse.
    Time.timeScale = 1;
      MenuManager.instance.bannerDelay = 0.5f;
      StartCoroutine(CoGameOver());
  }

  IEnumerator CoGameOver() {
    yield return new WaitForSeconds(1);

    MyPlayer.instance.oil1.gc.SetActive(false);
    MyPlayer.instance.oil2.gc.SetActive(false);

    Everyplay.SetMetadata("level", level);
    Everyplay.SetMetadata("completed", false);
      
    Everyplay.StopRecording();

    levels[level-1].gc.SetActive(false);

    MenuManager.instance.ShowScreen("Results");
  }

  public void EndLevel() {
    if (gameOver) return;

    StartCoroutine(CoThumb());

    levelCompleted = true;
    gameOver = true;
    pauseButton.gc.SetActive(false);
    Time.timeScale = 1;
    
    MenuManager.instance.bannerDelay = 0.5f;

    if (level == 1) GiftizBinding.missionComplete();

    if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
      // The score is the time truncated to hundredths and expressed in milliseconds: 12.345 s
      // gives 1234, which becomes 12340.
      GooglePlayManager.instance.submitScore("leaderboard_"+level, (long)Mathf.Floor(time*100)*10);

      GooglePlayManager.instance.reportAchievement("achievement_complete_level_"+level);
    }
    
    StartCoroutine(CoEndLevel());
  }

  IEnumerator CoEndLevel() {
    yield return new WaitForSeconds(1);

    MyPlayer.instance.oil1.gc.SetActive(false);
    MyPlayer.instance.oil2.gc.SetActive(false);

    Everyplay.SetMetadata("level", level);
    Everyplay.SetMetadata("completed", true);
    Everyplay.SetMetadata("time", (int)Mathf.Floor(time*100)*10);
      
    Everyplay.StopRecording();

    levels[level-1].gc.SetActive(false);

    // Level 20 leads to the ending screen instead of results.
    if (level == 20) MenuManager.instance.ShowScreen("Ending");
    else MenuManager.instance.ShowScreen("Results");
  }

  void OnApplicationPause(bool paused) {
    if (paused && running && !gameOver) {
      MenuManager.instance.pauseMenu.Show();
    }
  }

  // Update is called once per frame
  void Update () {
    if (!running) return;
    time += Time.deltaTime;

    timer.Show(time);
	}
}
