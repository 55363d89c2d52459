// Stand-in for the Android native plug-in: Google Play sign-in and leaderboards, billing, share
// intents, native popups and the AdMob banner. Nothing reaches a service: each call prints what was
// asked and keeps the state that a later call reads. Billing always answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEvent
{
    public string name;
    public object data;
    public EventDispatcher dispatcher;

    public CEvent(string name, object data, EventDispatcher dispatcher)
    {
        this.name = name;
        this.data = data;
        this.dispatcher = dispatcher;
    }
}

public class EventDispatcher : MonoBehaviour
{
    readonly Dictionary<string, List<Action<CEvent>>> listeners = new Dictionary<string, List<Action<CEvent>>>();

    public void addEventListener(string eventName, Action<CEvent> handler)
    {
        if (!listeners.ContainsKey(eventName)) listeners[eventName] = new List<Action<CEvent>>();
        listeners[eventName].Add(handler);
    }

    public void removeEventListener(string eventName, Action<CEvent> handler)
    {
        if (listeners.ContainsKey(eventName)) listeners[eventName].Remove(handler);
    }

    public void dispatch(string eventName, object data)
    {
        if (!listeners.ContainsKey(eventName)) return;
        var e = new CEvent(eventName, data, this);
        foreach (Action<CEvent> handler in listeners[eventName].ToArray()) handler(e);
    }
}

/// <summary>The component on a kept object of its own, made at first use.</summary>
public class SA_Singleton<T> : EventDispatcher where T : Component, new()
{
    static T created;

    public static T instance
    {
        get
        {
            if (created == null)
            {
                var holder = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(holder);
                created = holder.AddComponent<T>();
            }
            return created;
        }
    }
}

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    public const string PLAYER_CONNECTED = "player_connected";
    public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

    /// <summary>Signs in at once.</summary>
    public void connect()
    {
        Console.WriteLine("Google Play: signed in");
        state = GPConnectionState.STATE_CONNECTED;
        dispatch(PLAYER_CONNECTED, null);
    }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    public void submitScore(string leaderboardId, long score) { Console.WriteLine("Google Play: submit score " + score + " to " + leaderboardId); }
    public void reportAchievement(string achievementId) { Console.WriteLine("Google Play: achievement " + achievementId); }
    public void showLeaderBoardsUI() { Console.WriteLine("Google Play: show leaderboards"); }
    public void showLeaderBoard(string leaderboardId) { Console.WriteLine("Google Play: show leaderboard " + leaderboardId); }
    public void showAchievementsUI() { Console.WriteLine("Google Play: show achievements"); }
}

public class BillingResult
{
    public bool isSuccess;
    public BillingResult(bool isSuccess) { this.isSuccess = isSuccess; }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public const string ON_PRODUCT_PURCHASED = "product_purchased";

    public void loadStore() { Console.WriteLine("Billing: load store"); }

    /// <summary>No store here: every purchase comes back unpaid.</summary>
    public void purchase(string sku)
    {
        Console.WriteLine("Billing: purchase " + sku + ": not paid");
        dispatch(ON_PRODUCT_PURCHASED, new BillingResult(false));
    }
}

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
    {
        Console.WriteLine("Share (" + packageNamePattern + "): " + message);
    }
}

/// <summary>A native popup: it stays open until the player answers it (the host's answer N).</summary>
public abstract class AndroidPopUp : EventDispatcher
{
    public static AndroidPopUp open;
    public string title;

    protected static T Open<T>(string title, string text) where T : AndroidPopUp, new()
    {
        Console.WriteLine("Popup: " + title + " | " + text);
        var popup = new GameObject(typeof(T).Name).AddComponent<T>();
        popup.title = title;
        return (T)(open = popup);
    }

    public void Answer(int button)
    {
        open = null;
        Destroy(gameObject);
        dispatch("complete", Result(button));
    }

    protected abstract object Result(int button);
}

public class AndroidDialog : AndroidPopUp
{
    public static AndroidDialog Create(string title, string message, string yes, string no)
    {
        return Open<AndroidDialog>(title, message + " [0: " + yes + "] [1: " + no + "]");
    }

    protected override object Result(int button) { return button; }
}

public enum AndroidDialogResult { RATED, REMIND, DECLINED }

public class AndroidRateUsPopUp : AndroidPopUp
{
    string url;

    public static AndroidRateUsPopUp Create(string title, string message, string url, string yes, string later, string no)
    {
        AndroidRateUsPopUp popup = Open<AndroidRateUsPopUp>(title, message + " [0: " + yes + "] [1: " + later + "] [2: " + no + "]");
        popup.url = url;
        return popup;
    }

    protected override object Result(int button)
    {
        if (button == 0) Application.OpenURL(url);
        return (AndroidDialogResult)button;
    }
}

/// <summary>The AdMob ad unit: makes banners, which load at once.</summary>
public class GoogleMobileAd : SA_Singleton<GoogleMobileAd>
{
    public GoogleMobileAdBanner CreateAdBanner(string adUnitId)
    {
        Console.WriteLine("AdMob: banner " + adUnitId + " loaded");
        return new GoogleMobileAdBanner();
    }
}

public class GoogleMobileAdBanner
{
    public bool IsLoaded { get { return true; } }
    public void Show() { Console.WriteLine("AdMob: show banner"); }
    public void Hide() { Console.WriteLine("AdMob: hide banner"); }
}
