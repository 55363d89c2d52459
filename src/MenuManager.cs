/*
 * Drives the menu scene by holding settings cached from PlayerPrefs, deciding when ads show and
 * switching between the MenuScreen children found under it. Awake runs one-time service setup only
 * on the first load, tracked by the static firstTime. It then registers every MenuScreen by name,
 * initialises it and hides it. Start either begins play at once or shows autoScreen after a delay.
 * Static fields keep their values across the scene reloads done by Reload, while instance fields
 * are rebuilt on each load.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class MenuManager : BaseClass
{
	public static MenuManager instance;
	
	public static bool autoStart;
	public bool premium;
	public string gameName, gameNamePremium;
	
	public string iOSLeaderboard, iOSLeaderboardPremium;
	public string iOSAppId, iOSAppIdPremium;
	public string iOSUnityAds;
	public string[] iOSProducts;
	public string iOSHashtagsTwitter;
	public string iosHashtagsFacebook;
	public ScoreAchievement[] iOSScoreAchievements;
	
	public string droidLeaderboard;
	public string droidAppId;
	public string droidUnityAds;
	public string droidAdMob;
	public string[] droidProducts;
	public string droidHashtagsTwitter;
	public string droidHashtagsFacebook;
	public ScoreAchievement[] droidScoreAchievements;
	
	public Font font, font2;
	
	/// <summary>
	/// A nullable cache: PlayerPrefs is read on the first get, with on as the default, and each set
	/// writes straight through.
	/// </summary>
	private static bool? _flashes;
	public static bool flashes
	{
		get
		{
			if (_flashes == null)
				_flashes = PlayerPrefs.GetInt("flashes", 1) == 1;
				
			return (bool)_flashes;	
		}
		
		set
		{
			_flashes = value;
			PlayerPrefs.SetInt("flashes", value ? 1 : 0);	
		}
	}
	
	private static bool? _vibrate;
	public static bool vibrate
	{
		get
		{
			if (_vibrate == null)
				_vibrate = PlayerPrefs.GetInt("vibrate", 1) == 1;
				
			return (bool)_vibrate;	
		}
		
		set
		{
			_vibrate = value;
			PlayerPrefs.SetInt("vibrate", value ? 1 : 0);	
		}
	}
	
	public Texture2D iOSShareTexture, droidShareTexture;
	
	private static GoogleMobileAdBanner banner;
	
	public Dictionary<string, MenuScreen> screens = new Dictionary<string, MenuScreen>();
	
	public string currentScreen, prevScreen;
	
	public PauseMenu pauseMenu;
	
	public static bool firstTime = true;
	public static string autoScreen = "Home";
	
	public float bannerDelay = 2;
	
	/// <summary>
	/// -1 marks the cache as not yet loaded; the first read falls back to 0 when the stored value
	/// fails its check.
	/// </summary>
	private static int _totalPlays = -1;
	public static int totalPlays
	{
		get
		{
			if (_totalPlays == -1)
				_totalPlays = EncryptedPlayerPrefs.GetInt("total_plays", 0);
				
			return _totalPlays;	
		}
		
		set
		{
			_totalPlays = value;
			
			EncryptedPlayerPrefs.SetInt("total_plays", value);
			PlayerPrefs.Save();
		}
	}
	
	private static bool _adsDisabled;
	public static bool adsDisabledReal 
	{
		get { return _adsDisabled; }
	}
	
	public static bool adsDisabled 
	{
		// Ads count as disabled when they have been removed, during the first four plays
		// (totalPlays 0 to 3), or for 86400 seconds after DisableAdsTemp.
		get { return _adsDisabled || totalPlays < 4 || (DateTime.Now - disabledTime).TotalSeconds <= 24*60*60; }
		set { _adsDisabled = value; }
	}
	
	private static DateTime disabledTime;
	/// <summary>
	/// Saves the start of the 24-hour window as text, so Awake can parse it back on the next first
	/// load.
	/// </summary>
	public void DisableAdsTemp()
	{
		disabledTime = DateTime.Now;
		EncryptedPlayerPrefs.SetString("ads_disabled_temp", disabledTime.ToString());
		
		PlayerPrefs.Save();
	}
	
	private static int _levelUnlocked = -1;
	public static int levelUnlocked
	{
		get
		{
			if (_levelUnlocked == -1)
				_levelUnlocked = EncryptedPlayerPrefs.GetInt("level_unlocked", 1);
				
			return _levelUnlocked;	
		}
		
		set
		{
			// Only raises the unlocked level; lower values are ignored, so stored progress never
			// goes down.
			if (value > levelUnlocked)
			{
				_levelUnlocked = value;
				EncryptedPlayerPrefs.SetInt("level_unlocked", value);
			
				PlayerPrefs.Save();
			}
		}
	}
	
	private static bool first = true;
	
	private static void PlayerConnected(CEvent e) 
	{	
		PlayerPrefs.SetInt("use_play", 1);
	}
	
	private static void OnProductPurchased(CEvent e) 
	{	
		// A successful purchase turns ads off for this session and saves removed_ads, so Awake
		// restores the setting later.
		BillingResult result = e.data as BillingResult;
		
		if(result.isSuccess)
		{
			adsDisabled = true;
			EncryptedPlayerPrefs.SetInt("removed_ads", 1);
		}
	}
	
	public static bool recordingReady;
	public static string thumbnailPath;
	public static void OnReadyForRecording(bool enabled) {
	    if (Everyplay.IsSupported()) {
	        recordingReady = enabled;
	    }
	}
	
	public static void OnThumbnailReadyAtFilePath(string path)
	{
		thumbnailPath = path;
	}
	
	void Awake()
	{
		EncryptedPlayerPrefs.Init ();
		
		font.material.mainTexture.filterMode = FilterMode.Bilinear;
		font2.material.mainTexture.filterMode = FilterMode.Point;
		
		if (firstTime)
		{	
			string dt = EncryptedPlayerPrefs.GetString("ads_disabled_temp", "09/21/2010 00:00:00");
			disabledTime = DateTime.Parse(dt);
			
			Everyplay.ReadyForRecording += OnReadyForRecording;
			Everyplay.ThumbnailReadyAtFilePath += OnThumbnailReadyAtFilePath;
			
			AdBuddizBinding.SetAndroidPublisherKey("YOUR_ADBUDDIZ_ANDROID_PUBLISHER_KEY");
			AdBuddizBinding.SetIOSPublisherKey("YOUR_ADBUDDIZ_IOS_PUBLISHER_KEY");
			AdBuddizBinding.CacheAds();
			
			SA_Singleton<GooglePlayConnection>.instance.addEventListener(GooglePlayConnection.PLAYER_CONNECTED, PlayerConnected);
			
			if (droidUnityAds != string.Empty)
				UnityEngine.Advertisements.Advertisement.Initialize(droidUnityAds, false);
			
			// Assigning here stores only the real flag; the play-count and time conditions stay in
			// the getter.
			adsDisabled = EncryptedPlayerPrefs.GetInt("removed_ads", 0) == 1 || premium;
			
			// Connects on the very first launch, and after that only if PlayerConnected has stored
			// use_play.
			if (PlayerPrefs.GetInt("very_first_time", 1) == 1)
			{
				SA_Singleton<GooglePlayConnection>.instance.connect();
				PlayerPrefs.SetInt("very_first_time", 0);
			}
			else
			{
				if (PlayerPrefs.GetInt("use_play", 0) == 1)
					SA_Singleton<GooglePlayConnection>.instance.connect();
			}
			
			SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener(AndroidInAppPurchaseManager.ON_PRODUCT_PURCHASED, OnProductPurchased);
			
			banner = SA_Singleton<GoogleMobileAd>.instance.CreateAdBanner(droidAdMob);
			
			FB.Init(() => { }, null, null);
		
			firstTime = false;
		}
		
		
		
		instance = this;
		
		currentScreen = null;
		
		MenuScreen[] menuScreens = tc.GetComponentsInChildren<MenuScreen>(true);
		
		for (int i = 0; i < menuScreens.Length; i++)
		{
			screens[menuScreens[i].name] = menuScreens[i];
			menuScreens[i].Init();
			menuScreens[i].gc.SetActive(false);
		}
	}
	
	/// <summary>
	/// Waits 0.8 seconds on the first menu start and 0.2 seconds after that before showing
	/// autoScreen; with autoStart set, it clears the flag and starts play instead.
	/// </summary>
	IEnumerator Start()
	{
		if (autoStart)
		{
			autoStart = false;
			yield return new WaitForSeconds(0.2f);	
			
			Game.instance.Play();
			
			
		}
		else
		{
			if (first)
			{
				first = false;
				yield return new WaitForSeconds(0.8f);	
			}
			else
				yield return new WaitForSeconds(0.2f);	
			
			ShowScreen(autoScreen);
		}
	}
	
	public void ShowScreen(string name)
	{
		// Level select is skipped while only level 1 is unlocked: that level starts directly and
		// the screen state is left as it was.
		if (name == "_LevelSelect" && levelUnlocked == 1)
		{
			Game.level = 1;
			Game.instance.Play();
		}
		else
		{
			// The screen being left is kept as prevScreen, so Back can return to it; a name
			// missing from screens throws KeyNotFoundException.
			if (currentScreen != null)
			{
				prevScreen = currentScreen;
				screens[currentScreen].Exit();
			}
			
			currentScreen = name;
			screens[currentScreen].Show();
		}
	}
	
	public void Back()
	{
		ShowScreen(prevScreen);
	}
	
	public void Reload()
	{
		screens[currentScreen].gc.SetActive(false);
		StartCoroutine(CoReload());
		
		Everyplay.StopRecording();
	}
	
	/// <summary>
	/// Waits one frame after the current screen is hidden, then loads Main, which rebuilds this
	/// manager.
	/// </summary>
	IEnumerator CoReload()
	{
		yield return 0;
		
		Application.LoadLevel("Main");
	}
	
	IEnumerator CoGameCenter()
	{
		yield return new WaitForSeconds(2.5f);	
	}
	
	private static bool bannerVisible;
	public void Update()
	{
		if (bannerDelay > 0) bannerDelay -= Time.deltaTime;
		
		if (banner != null)
		{
			if (!bannerVisible && !Game.instance.running && bannerDelay <= 0)
			{
				// The banner appears only when no game is running, it is loaded, ads are not
				// removed and the 24-hour window is over.
				if (banner.IsLoaded && !_adsDisabled && (DateTime.Now - disabledTime).TotalSeconds > 24*60*60)
				{
					bannerVisible = true;
					banner.Show();
				}
			}
				
			if (bannerVisible)
			{
				// Hides the banner as soon as play starts or ads become disabled; bannerVisible
				// changes only while the banner reports it is loaded.
				if (Game.instance.running || _adsDisabled || (DateTime.Now - disabledTime).TotalSeconds <= 24*60*60)
				{
					if (banner.IsLoaded)
					{
						bannerVisible = false;
						banner.Hide();
					}
				}
			}
		}
	}
		
	private static Facebook.InitDelegate cs;
}

[Serializable]
public class ScoreAchievement
{
	public int score;
	public string id;
}
