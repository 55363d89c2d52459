/*
 * Fills in the end-of-level screen: the level number, this run's time, the stored best and which
 * level buttons show. A completed level unlocks the next one and saves a new best when it is
 * faster or when no best exists. Each show then either opens the rate prompt on a growing
 * play-count schedule or shows an ad every third time, and after that counts the play. The replay
 * thumbnail loads through a chain of error handlers that retries four times before showing ERROR.
 */
using UnityEngine;

public class ResultScreen : MenuScreen
{
    public static ResultScreen instance;
    public TextMesh title;
    public TextMesh level;

    public TextMesh textScore;
    public TextMesh textBest;
    public TextBlink blinkScore;
    public TextBlink blinkBest;

    public Material videoMaterial;
    public Texture videoEmpty;

    public TextMesh textReplay;

    public MyButton btnNext;
    public MyButton btnPrev;

    /// <summary>
    /// Starts at 3, so the first show that can have an ad raises it to 4 and shows one at once;
    /// after that, every third such show does.
    /// </summary>
    public static int count = 3;

    public override void Show()
    {
        instance = this;
        base.Show();
        level.text = Game.level.ToString();

        // A best of 0 means no time is saved yet, which the checks below treat as empty.
        float best = EncryptedPlayerPrefs.GetFloat("time_" + Game.level,0);

        if (Game.level == 1)
        {
            btnPrev.gc.SetActive(false);
        }

        if (Game.instance.levelCompleted)
        {
            MenuManager.levelUnlocked = Game.level + 1;
            textScore.text = FormatTime(Game.instance.time);
            // The best == 0 test means the first clear of a level is always saved.
            if (Game.instance.time < best || best == 0)
            {
                EncryptedPlayerPrefs.SetFloat("time_" + Game.level, Game.instance.time);
                PlayerPrefs.Save();
                blinkScore.enabled = true;
            }
            // Next stays hidden from level 20 onward.
            btnNext.gc.SetActive(Game.level<20);
            title.text = "AWESOME!";
        }
        else
        {
            textScore.text = "-";

            Debug.Log(Game.level + " " + MenuManager.levelUnlocked);
            // After a loss, Next still shows for a level that was beaten before.
            if (Game.level < MenuManager.levelUnlocked)
            {
                btnNext.gc.SetActive(Game.level < 20);
            }
            else
            {
                btnNext.gc.SetActive(false);
            }

            title.text = "GAME OVER";
        }

        // show_rate holds the play count at which to ask; the default is 20, and -1 turns the
        // prompt off.
        int showRate = PlayerPrefs.GetInt("show_rate", 20);
        if (showRate >= 0 && MenuManager.totalPlays >= showRate)
        {
            AndroidRateUsPopUp rateUsPopUp = AndroidRateUsPopUp.Create("Support indie games!", "Please rate or review " + MenuManager.instance.gameName + " in the Play Store. It really helps the developers!",
                                        "https://play.google.com/store/apps/details?id=" + MenuManager.instance.droidAppId, "Rate now", "Maybe later", "Don't ask");

            rateUsPopUp.addEventListener("complete", (e) =>
            {
                string eventData = e.data.ToString();
                if (eventData == "DECLINED")
                {
                    // A decline stores -1, which fails the showRate >= 0 test on every later show.
                    PlayerPrefs.SetInt("show_rate", -1);
                }
            });
			// The gap sets the next threshold; when each ask falls exactly on its threshold,
			// asking at 20 stores 50, then 90, then 140, then each later ask stores the play count
			// plus 60.
			int gap;
			if (showRate == 20)
            {
                gap = 30;
            }
			else if (showRate == 50)
            {
                gap = 40;
            }
			else if (showRate == 90)
            {
                gap = 50;
            }
			else
            {
                gap = 60;
            }
            PlayerPrefs.SetInt("show_rate", MenuManager.totalPlays + gap);
            PlayerPrefs.Save();
        }
        else if (!MenuManager.adsDisabled)
        {
            count++;
            if (count >= 3)
            {
                AdBuddizBinding.ShowAd();
                count = 0;
            }
        }
        else
        {
            count++;
        }

        // Counted after the checks, so the prompt compares against the plays before this one.
        MenuManager.totalPlays++;

        if (best == 0)
        {
            textBest.text = "-";
        }
        else
        {
            textBest.text = FormatTime(best);
        }

        // Shows a black placeholder until a thumbnail arrives.
        videoMaterial.mainTexture = videoEmpty;
        videoMaterial.color = Color.black;

        textReplay.text = "REPLAY";
        Everyplay.LoadThumbnailFromFilePath(MenuManager.thumbnailPath, ThumbnailSuccess, ThumbnailError);
    }

    public void ThumbnailSuccess(Texture2D texture)
    {
        videoMaterial.mainTexture = texture;
        videoMaterial.color = Color.white;
    }

    /// <summary>
    /// Each error handler logs and retries with the next one in the chain, which gives five
    /// attempts before ERROR.
    /// </summary>
    public void ThumbnailError(string error)
    {
        Debug.Log(error);
        Everyplay.LoadThumbnailFromFilePath(MenuManager.thumbnailPath, ThumbnailSuccess, ThumbnailError2);
    }

    public void ThumbnailError2(string error)
    {
        Debug.Log(error);
        Everyplay.LoadThumbnailFromFilePath(MenuManager.thumbnailPath, ThumbnailSuccess, ThumbnailError3);
    }

    public void ThumbnailError3(string error)
    {
        Debug.Log(error);
        Everyplay.LoadThumbnailFromFilePath(MenuManager.thumbnailPath, ThumbnailSuccess, ThumbnailError4);
    }

    public void ThumbnailError4(string error)
    {
        Debug.Log(error);
        Everyplay.LoadThumbnailFromFilePath(MenuManager.thumbnailPath, ThumbnailSuccess, ThumbnailError5);
    }

    public void ThumbnailError5(string error)
    {
        Debug.Log(error);
        textReplay.text = "ERROR";
    }

    /// <summary>
    /// Formats seconds as mm:ss:hh. For example, 75.456 gives min 1, sec 15 and hundredths 45, so
    /// 01:15:45. Minutes are not capped, so 100 minutes prints as 100.
    /// </summary>
    public static string FormatTime(float time)
    {
        float hundredths = Mathf.Floor(time % 1 * 100);
        float sec = Mathf.Floor(time) % 60;
        float min = Mathf.Floor(Mathf.Floor(time) / 60);

        string result = string.Empty;
        if (min < 10)
        {
            result += 0;
        }
        result += min + ":";
        if (sec < 10)
        {
            result += 0;
        }
        result += sec + ":";
        if (hundredths < 10)
        {
            result += 0;
        }
        result += hundredths;

        return result;
    }
}
