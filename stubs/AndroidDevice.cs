// Plain stand-in for the phone's Android side (not the real Java classes): the activity, the
// device clipboard (com.androidclip.clip.ClipBoardTools) and the photo album
// (com.less.ntv.AndroidNative), reached through AndroidJavaObject by Java class name.
using System;
using System.IO;
using UnityEngine;

public static class AndroidDevice
{
    static readonly AndroidJavaObject activity_ = new AndroidJavaObject("android.app.Activity");

    /// <summary>What the device clipboard holds.</summary>
    public static string Clipboard;

    public static string AlbumPath { get { return Path.Combine(Application.persistentDataPath, "Album"); } }

    public static object GetStatic(string className, string field)
    {
        if (className == "com.unity3d.player.UnityPlayer" && field == "currentActivity") return activity_;
        throw new InvalidOperationException("no static " + className + "." + field);
    }

    public static void Call(string className, string method, object[] args)
    {
        if (className == "com.androidclip.clip.ClipBoardTools" && method == "copyTextToClipboard")
        {
            Clipboard = (string)args[1];
            Debug.Log("[clipboard] " + Clipboard);
        }
        else if (className == "com.less.ntv.AndroidNative" && method == "CopyImageToAlbum")
        {
            string from = (string)args[1];
            Directory.CreateDirectory(AlbumPath);
            File.Copy(from, Path.Combine(AlbumPath, Path.GetFileName(from)), true);
            Debug.Log("[album] saved " + Path.GetFileName(from));
        }
        else
        {
            throw new InvalidOperationException("no method " + className + "." + method);
        }
    }
}
