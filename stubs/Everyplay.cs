// Stand-in for the Everyplay video recording plug-in: nothing is recorded. Each call prints what was
// asked; thumbnails taken while recording get a path of their own that loads again later.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
    static bool recording;
    static readonly HashSet<string> thumbnails = new HashSet<string>();

    /// <summary>Nothing records here, so readiness is never reported.</summary>
    public static event Action<bool> ReadyForRecording { add { } remove { } }
    public static event Action<string> ThumbnailReadyAtFilePath;

    public static bool IsSupported() { return true; }

    static void Say(string what) { Console.WriteLine("Everyplay: " + what); }

    public static void StartRecording()
    {
        recording = true;
        Say("start recording");
    }

    public static void StopRecording()
    {
        recording = false;
        Say("stop recording");
    }

    public static void PauseRecording() { Say("pause recording"); }
    public static void ResumeRecording() { Say("resume recording"); }
    public static void SetMetadata(string key, object value) { Say("metadata " + key + " = " + value); }
    public static void Show() { Say("show"); }
    public static void PlayLastRecording() { Say("play last recording"); }

    public static void TakeThumbnail()
    {
        Say("take thumbnail");
        if (!recording) return;
        string path = "thumbnail" + (thumbnails.Count + 1) + ".png";
        thumbnails.Add(path);
        if (ThumbnailReadyAtFilePath != null) ThumbnailReadyAtFilePath(path);
    }

    public static void LoadThumbnailFromFilePath(string filePath, Action<Texture2D> success, Action<string> failure)
    {
        if (filePath != null && thumbnails.Contains(filePath)) success(new Texture2D { name = filePath });
        else failure("Everyplay: no thumbnail at " + (filePath ?? "null"));
    }
}
