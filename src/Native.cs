/// <summary>
/// Asks a Java class to copy an image at a URL into the album, passing the current activity. The
/// activity is fetched from UnityPlayer once and kept in a static field; while the fetch returns
/// null, it is retried on each call.
/// </summary>
public class Native
{
    static string ClassNameUnityPlayer = "com.unity3d.player.UnityPlayer";
    static string ClassNameAndroidNative = "com.less.ntv.AndroidNative";

    static UnityEngine.AndroidJavaObject activity_;

    static UnityEngine.AndroidJavaObject CurrentActivity()
    {
        if (activity_ == null)
        {
            UnityEngine.AndroidJavaClass player = new UnityEngine.AndroidJavaClass(ClassNameUnityPlayer);
            activity_ = player.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");

        }
        return activity_;
    }


    public static void CopyImageToAlbum(string url)
    {
		UnityEngine.AndroidJavaClass nativeClass = new UnityEngine.AndroidJavaClass(ClassNameAndroidNative);
		nativeClass.CallStatic("CopyImageToAlbum", CurrentActivity(), url);
    }
}
