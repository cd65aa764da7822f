/*
 * Copies a string to the Android clipboard through a Java helper class, passing it the current
 * Unity activity; if UnityPlayer reports no activity, nothing is copied.
 */
using UnityEngine;

public class ClipboardManager
{
    public static void CopyToClipboard(string input)
    {
        AndroidJavaObject clipTools = new AndroidJavaObject("com.androidclip.clip.ClipBoardTools");
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        if (currentActivity == null)
        {
            return;
        }
        clipTools.Call("copyTextToClipboard", currentActivity, input);
    }
}
