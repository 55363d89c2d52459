/*
 * Drives a clickable menu sprite. Hovering swaps its sprite and color and recolors the text of
 * linked targets. Releasing it, or the shortcut key, runs each configured action. Awake records
 * the starting sprite and color so that exit can restore them. A click first offers each action to
 * buttonHandler; any action it does not claim plays the click sound and starts Execute, which
 * waits one frame and then branches on the action to menu, game, store, sharing and settings
 * calls. Checkbox buttons keep their check object in step with static settings: OnEnable reads the
 * settings into the check, and a click flips the check, which Execute then writes back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MyButton : BaseClass
{
    /// <summary>
    /// Execute tests each value with its own if statement, so an action runs only the branch for
    /// its own value.
    /// </summary>
    public enum Actions
    {
        GOTO,
        PLAY,
        PAUSE,
        QUIT,
        RESUME,
        LEADERBOARDS_ACHIEVEMENTS,
        LEADERBOARDS,
        ACHIEVEMENTS,
        RATE,
        SHARE_SCORE_FB,
        SHARE_SCORE_TW,
        REMOVE_ADS,
        EVERYPLAY_OPEN,
        EVERYPLAY_VIDEO,
        MORE_GAMES,
        BACK,
        RESTORE,
        MUTE_MUSIC,
        MUTE_SFX,
        SELECT_LEVEL,
        LEADERBOARD,
        NEXT_LEVEL,
        PREV_LEVEL,
        VIBRATE,
        FLASHY,
        GIFT,
        QUIT_GAME
    }
    /// <summary>
    /// One configured step: parameter holds a screen name for GOTO or a level number string for
    /// SELECT_LEVEL, and the other actions ignore it.
    /// </summary>
    [System.Serializable]
    public class ActionInfo
    {
        public Actions action;
        public string parameter;

        [HideInInspector]
        public bool ios = true;
        /// <summary>
        /// On click, a step is run only while this flag is true.
        /// </summary>
        [HideInInspector]
        public bool android = true;
        [HideInInspector]
        public bool web = true;
    }

    /// <summary>
    /// Filled from sc.sprite in Awake; when it is null, exit leaves the sprite as it is.
    /// </summary>
    Sprite normalState;
    public Sprite overState;
    public bool isCheckBox;
    public GameObject check;
    public AudioSource click;
    /// <summary>
    /// Replaced in Awake; when overColor equals it, hover and exit leave sc.color alone.
    /// </summary>
    Color normalColor = Color.white;
    public Color overColor = Color.white;
    /// <summary>
    /// A linked object: its text takes txtColor while hovered and txtColorNormal otherwise, and its
    /// scale eases toward overSize while hovered and back to one after.
    /// </summary>
    [System.Serializable]
    public class ButtonState
    {
        public BaseClass target;
        public Vector3 overSize;
        public Color txtColor = Color.black;
        public Color txtColorNormal = Color.white;
    }
    /// <summary>
    /// Every entry needs a target, because the hover, exit and Update loops read target without
    /// checking it.
    /// </summary>
    public ButtonState[] states;

    /// <summary>
    /// Optional; hover and exit pass it only actions[0], while a click offers it every action.
    /// </summary>
    public ButtonHandler buttonHandler;
    /// <summary>
    /// Hover, exit and Update all read actions[0], so this array must keep at least one entry.
    /// </summary>
    public ActionInfo[] actions = new ActionInfo[1];

    /// <summary>
    /// When set, releasing shortcut during Update counts as a click.
    /// </summary>
    public bool useShortcut;
    public KeyCode shortcut = KeyCode.Escape;

    /// <summary>
    /// Entries 0, 1 and 2 are shown for the UPDATE, MORE_GAMES and REVIEW gift states.
    /// </summary>
    public Sprite[] giftSprites;

    void Awake()
    {
        // Captures the look set in the scene before any hover can change it.
        normalState = sc.sprite;
        normalColor = sc.color;
    }

    void OnEnable()
    {
        // Resets to the normal look, so a button enabled again mid-hover does not keep its hover
        // state.
        OnMouseExit();
        if (isCheckBox)
        {
            // Each matching action writes the same check, so with several setting actions the last
            // one in the array decides.
            for (int i = 0; i < actions.Length; i++)
            {
                if (actions[i].action == Actions.MUTE_MUSIC)
                {
                    // A ticked box means music plays, so the check is the inverse of muted;
                    // VIBRATE and FLASHY map across directly.
                    check.SetActive(!MusicManager.muted);
                }
                if (actions[i].action == Actions.MUTE_SFX)
                {
                    check.SetActive(!SfxManager.muted);
                }
                if (actions[i].action == Actions.VIBRATE)
                {
                    check.SetActive(MenuManager.vibrate);
                }
                if (actions[i].action == Actions.FLASHY)
                {
                    check.SetActive(MenuManager.flashes);
                }
            }
        }
    }

    /// <summary>
    /// Set on hover and cleared on exit, click and release; Update uses it to choose the target
    /// scale of each state.
    /// </summary>
    bool over;

    /// <summary>
    /// Unity calls this every frame while the pointer is over the collider, so the whole body
    /// repeats each frame.
    /// </summary>
    void OnMouseOver()
    {
        if (!enabled) return;
        if (overState != null)
        {
            sc.sprite = overState;
        }
        if (overColor != normalColor)
        {
            sc.color = overColor;
        }
        if (buttonHandler != null)
        {
            buttonHandler.HandleOver(actions[0]);
        }
        for (int i = 0; i < states.Length; i++)
        {
            if (states[i].target.txt != null)
                states[i].target.txt.color = states[i].txtColor;
        }
        over = true;
    }

    /// <summary>
    /// Also called directly by OnEnable and OnMouseUpAsButton to reset the look.
    /// </summary>
    void OnMouseExit()
    {
        if (!enabled) return;
        if (normalState != null)
        {
            sc.sprite = normalState;
        }
        if (overColor != normalColor)
        {
            sc.color = normalColor;
        }
        if (buttonHandler != null)
        {
            buttonHandler.HandleOut(actions[0]);
        }
        for (int i = 0; i < states.Length; i++)
        {
            if (states[i].target.txt != null)
                states[i].target.txt.color = states[i].txtColorNormal;
        }
        over = false;
    }

    void Update()
    {
        // The gift button turns off sc and bcc2d while the state is NONE, so it can't be clicked;
        // any other state turns both on, and the three named states each pick a giftSprites entry.
        if (actions[0].action == Actions.GIFT)
        {
            if (GiftizBinding.giftizButtonState == GiftizBinding.GiftizButtonState.NONE)
            {
                sc.enabled = false;
                bcc2d.enabled = false;
            }
            else
            {
                sc.enabled = true;
                bcc2d.enabled = true;
                if (GiftizBinding.giftizButtonState == GiftizBinding.GiftizButtonState.UPDATE)
                    sc.sprite = giftSprites[0];
                else if (GiftizBinding.giftizButtonState == GiftizBinding.GiftizButtonState.MORE_GAMES)
                    sc.sprite = giftSprites[1];
                else if (GiftizBinding.giftizButtonState == GiftizBinding.GiftizButtonState.REVIEW)
                    sc.sprite = giftSprites[2];
            }
        }
        for (int i = 0; i < states.Length; i++)
        {
                // Dividing by timeScale keeps the ease at real-time speed while paused: at
                // timeScale 0.00001, a 0.02 s frame gives deltaTime 0.0000002, and 0.0000002 * 10
                // / 0.00001 = 0.2 of the way per frame.
                states[i].target.tc.localScale = Vector3.Lerp(states[i].target.tc.localScale, over ? states[i].overSize : Vector3.one, Time.deltaTime * 10 / Time.timeScale);
        }
        // REMOVE_ADS and RESTORE buttons deactivate their own object once adsDisabledReal is set.
        if (actions[0].action == Actions.REMOVE_ADS)
        {
            if (MenuManager.adsDisabledReal)
            {
                gc.SetActive(false);
            }
        }
        if (actions[0].action == Actions.RESTORE)
        {
            if (MenuManager.adsDisabledReal)
            {
                gc.SetActive(false);
            }
        }
        // Outside the editor, once no pointer or touch is held, the hover look and the over flag
        // are cleared, so a lifted finger leaves no hover state behind.
        if (!Input.GetMouseButton(0) && !Application.isEditor)
        {
            // Restores only while the hover sprite is showing, so other sprites set elsewhere
            // stay.
            if (sc.sprite == overState && normalState != null)
            {
                sc.sprite = normalState;
            }
            if (sc.color == overColor && overColor != normalColor)
            {
                sc.color = normalColor;
            }
            for (int i = 0; i < states.Length; i++)
            {
                if (states[i].target.txt != null)
                    states[i].target.txt.color = states[i].txtColorNormal;
            }
            over = false;
        }
        // GetKeyUp is true only in the frame of release, so one key press gives one click.
        if (useShortcut && Input.GetKeyUp(shortcut))
        {
            OnMouseUpAsButton();
        }
    }

    /// <summary>
    /// Unity calls this when the mouse is released over the same collider it was pressed on; Update
    /// also calls it for the shortcut key.
    /// </summary>
    void OnMouseUpAsButton()
    {
        if (!enabled) return;
        OnMouseExit();
        if (isCheckBox)
        {
            // The check flips here, a frame before Execute runs, so Execute reads the new state.
            check.SetActive(!check.activeSelf);
        }

        over = false;

        for (int i = 0; i < actions.Length; i++)
        {
            bool run = false;

            if (actions[i].ios)
            {
            }
            if (actions[i].android)
            {
                run = true;
            }
            if (actions[i].web)
            {
            }
            if (run)
            {
                // A handler that returns true claims only this step, skipping its sound and
                // Execute; later steps still run.
                if (buttonHandler != null && buttonHandler.Handle(actions[i])) continue;
                click.Play();
                // Each step gets its own coroutine, and each coroutine waits its own frame before
                // acting.
                StartCoroutine(Execute(actions[i].action, actions[i].parameter));
            }
        }
    }

    IEnumerator Execute(Actions action, string param)
    {
        // Delays the action by one frame after the click.
        yield return 0;

        if (action == Actions.GOTO)
        {
            MenuManager.instance.ShowScreen(param);
        }
        if (action == Actions.PLAY)
        {
            Game.instance.Play();
        }
        if (action == Actions.PAUSE)
        {
            MenuManager.instance.pauseMenu.Show();
        }
        if (action == Actions.RESUME)
        {
            MenuManager.instance.pauseMenu.Hide();
        }
        if (action == Actions.QUIT)
        {
            // Restores normal time first, because PauseMenu.Show sets it to nearly zero.
            Time.timeScale = 1;
            MenuManager.instance.Reload();
        }
        if (action == Actions.SELECT_LEVEL)
        {
            // Only stores the level; int.Parse throws on a parameter that is not a whole number,
            // which ends this coroutine.
            Game.level = int.Parse(param);
        }
        if (action == Actions.NEXT_LEVEL)
        {
            // Steps the level by one and replays; ResultScreen hides btnPrev on level 1 and
            // btnNext from level 20.
            Game.level++;
            Game.instance.Play();
        }
        if (action == Actions.PREV_LEVEL)
        {
            Game.level--;
            Game.instance.Play();
        }
        if (action == Actions.LEADERBOARDS_ACHIEVEMENTS)
        {
        }
        if (action == Actions.LEADERBOARDS)
        {
            // If not connected, this only starts a connection, so the board opens on a later
            // press.
            if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
            {
                GooglePlayManager.instance.showLeaderBoardsUI();
            }
            else
            {
                GooglePlayConnection.instance.connect();
            }
        }
        if (action == Actions.MORE_GAMES)
        {
            Application.OpenURL("http://dorlalia.com/more/?platform=android&game=onebithero");
        }
        if (action == Actions.LEADERBOARD)
        {
            if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
            {
                // The board id is built from the level, so level 3 opens leaderboard_3.
                GooglePlayManager.instance.showLeaderBoard("leaderboard_" + Game.level);
            }
            else
            {
                GooglePlayConnection.instance.connect();
            }
        }
        if (action == Actions.ACHIEVEMENTS)
        {
            GooglePlayManager.instance.showAchievementsUI();
        }
        if (action == Actions.RATE)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + MenuManager.instance.droidAppId);
        }
        if (action == Actions.SHARE_SCORE_FB)
        {
            string caption;
            // A completed level gives a caption with its time, such as "level 4 in 01:05:30";
            // otherwise it says died. Hashtags are added after a space only when not empty.
            if (Game.instance.levelCompleted)
            {
                caption = "I finished " + MenuManager.instance.gameName + " level " + Game.level + " in " + ResultScreen.FormatTime(Game.instance.time) + (MenuManager.instance.droidHashtagsFacebook == string.Empty ? string.Empty : (" " + MenuManager.instance.droidHashtagsFacebook));
            }
            else
            {
                caption = "I died in " + MenuManager.instance.gameName + " level " + Game.level + (MenuManager.instance.droidHashtagsFacebook == string.Empty ? string.Empty : (" " + MenuManager.instance.droidHashtagsFacebook));
            }
            string link = "https://play.google.com/store/apps/details?id=" + MenuManager.instance.droidAppId;
            // Caption and link are escaped because they are placed inside a query string.
            Application.OpenURL("https://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&display=popup&caption=" + WWW.EscapeURL(caption) + "&link=" + WWW.EscapeURL(link) + "&redirect_uri=https://www.facebook.com");
        }
        if (action == Actions.SHARE_SCORE_TW)
        {
            if (Game.instance.levelCompleted)
            {
                // The store link is appended to the share text, after a space.
                AndroidSocialGate.StartShareIntent("", "I finished " + MenuManager.instance.gameName + " level " + Game.level + " in " + ResultScreen.FormatTime(Game.instance.time) + (MenuManager.instance.droidHashtagsTwitter == string.Empty ? string.Empty : (" " + MenuManager.instance.droidHashtagsTwitter)) + " https://play.google.com/store/apps/details?id=" + MenuManager.instance.droidAppId, MenuManager.instance.droidShareTexture, "twi");
            }
            else
            {
                AndroidSocialGate.StartShareIntent("", "I died in " + MenuManager.instance.gameName + " level " + Game.level + (MenuManager.instance.droidHashtagsTwitter == string.Empty ? string.Empty : (" " + MenuManager.instance.droidHashtagsTwitter)) + " https://play.google.com/store/apps/details?id=" + MenuManager.instance.droidAppId, MenuManager.instance.droidShareTexture, "twi");
            }
        }
        if (action == Actions.REMOVE_ADS)
        {
            // Buys the first entry of droidProducts.
            AndroidInAppPurchaseManager.instance.purchase(MenuManager.instance.droidProducts[0]);
        }
        if (action == Actions.EVERYPLAY_OPEN)
        {
            Everyplay.Show();
        }
        if (action == Actions.EVERYPLAY_VIDEO)
        {
            Everyplay.PlayLastRecording();
        }
        if (action == Actions.BACK)
        {
            MenuManager.instance.Back();
        }
        if (action == Actions.RESTORE)
        {
        }
        if (action == Actions.MUTE_MUSIC)
        {
            // The check already flipped in OnMouseUpAsButton, so a visible check stores unmuted;
            // VIBRATE and FLASHY store the check as it is.
            MusicManager.muted = !check.activeSelf;
        }
        if (action == Actions.MUTE_SFX)
        {
            SfxManager.muted = !check.activeSelf;
        }
        if (action == Actions.VIBRATE)
        {
            MenuManager.vibrate = check.activeSelf;
        }
        if (action == Actions.FLASHY)
        {
            MenuManager.flashes = check.activeSelf;
        }

        if (action == Actions.GIFT)
        {
            GiftizBinding.buttonClicked();
        }

        if (action == Actions.QUIT_GAME)
        {
            AndroidDialog dialog = AndroidDialog.Create("Quit game?", "Are you sure you want to quit?", "Yes", "No");
            // OnDialog receives the answer when the dialog completes.
            dialog.addEventListener("complete", OnDialog);
        }
    }

    /// <summary>
    /// Removes its listener first, then quits only when the result is 0; any other answer just
    /// closes the dialog.
    /// </summary>
    void OnDialog(CEvent e)
    {
        (e.dispatcher as AndroidDialog).removeEventListener("complete", OnDialog);
        if (((int)e.data) == 0)
        {
            Application.Quit();
        }
    }
}
