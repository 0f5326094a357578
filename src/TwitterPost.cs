/*
 * Shares a message on Twitter by sending an Android SEND intent aimed at the Twitter app,
 * optionally with a URL appended and an image attached. The four-argument Post wraps the
 * three-argument one with an error popup and an analytics event, and the three-argument Post goes
 * straight to postAndroid. The return value reports whether the intent could be started, not
 * whether a tweet was sent.
 */
using Firebase.Analytics;
using UnityEngine;

/// <summary>
/// Twitterで投稿するための機能を提供する.
/// </summary>
public class TwitterPost
{
    /// <summary>
    /// Twitterで投稿する.
    /// </summary>
    /// <param name="message">投稿するメッセージ</param>
    /// <param name="url">投稿するURL (オプション)</param>
    /// <param name="imagePath">投稿につけて投稿する画像 (オプション)</param>
    /// <returns>投稿が成功すればtrue/失敗すればfalse</returns>
    public static bool Post(string message, string url = null, string imagePath = null, bool errorPop = true)
    {
        // With three arguments, overload resolution picks the three-parameter Post, since it needs
        // no default value filled in, so this call does not recurse.
        bool result = Post(message, url, imagePath);
        if(result == false) {
            AppManager appManager = SingletonMonoBehaviour<AppManager>.Instance;
            // A false result means the Twitter app could not be found, so the popup uses that
            // message.
            appManager.ErrorMessage(Menu_MessagePopup.eMode.OK_TAP, M_MESSAGE_MULTI_DICT.GetText("mesFriend_Tweet_NoApplication"), eRecoveryMode.NONE);
        }

        // The event is logged on every call, whether or not the intent started.
        FirebaseAnalytics.LogEvent("twitter_post");
        return result;
    }

    /// <summary>
    /// Twitterで投稿する.
    /// </summary>
    /// <param name="message">投稿するメッセージ</param>
    /// <param name="url">投稿するURL (オプション)</param>
    /// <param name="imagePath">投稿につけて投稿する画像 (オプション)</param>
    /// <returns>投稿が成功すればtrue/失敗すればfalse</returns>
    public static bool Post(string message, string url = null, string imagePath = null)
    {
        return postAndroid(message, url, imagePath);
    }
    
    private static bool postAndroid(string message, string url = null, string imagePath = null)
    {
        // The URL joins the text with one space, so "Hi" and u give "Hi u".
        if (url != null)
        {
            message += " ";
            message += url;
        }

        try
        {
            if (imagePath == null)
            {
                // テキストにURLを連結する
                using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject ojb_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                using (AndroidJavaObject ojb_Intent = new AndroidJavaObject("android.content.Intent"))
                using (AndroidJavaClass uri = new AndroidJavaClass("android.net.Uri"))
                {
                    // setPackage limits the intent to that one app, so if the app is absent
                    // startActivity throws ActivityNotFoundException.
                    ojb_Intent.Call<AndroidJavaObject>("setPackage", "com.twitter.android");
                    ojb_Intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
                    ojb_Intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", message);
                    ojb_Intent.Call<AndroidJavaObject>("setType", "text/plain");
                    
                    ojb_Activity.Call("startActivity", ojb_Intent);
                }
            }
            else
            {
                // The image file is turned into a content URI through the support-library
                // FileProvider and the app's fileprovider authority, because another app receives
                // it as EXTRA_STREAM.
                using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject ojb_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                using (AndroidJavaObject ojb_Intent = new AndroidJavaObject("android.content.Intent"))
                using (AndroidJavaClass uri = new AndroidJavaClass("android.net.Uri"))
                using (AndroidJavaObject file = new AndroidJavaObject("java.io.File", imagePath))
                using (AndroidJavaObject path = new AndroidJavaClass("android.support.v4.content.FileProvider")
                                                .CallStatic<AndroidJavaObject>("getUriForFile", ojb_Activity, "com.talnoza.terrawarsjp.fileprovider", file))
                {
                    ojb_Intent.Call<AndroidJavaObject>("setPackage", "com.twitter.android");
                    ojb_Intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
                    ojb_Intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", message);
                    ojb_Intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", path);
                    ojb_Intent.Call<AndroidJavaObject>("setType", "image/*");

                    ojb_Activity.Call("startActivity", ojb_Intent);
                }
            }
        }
        catch (AndroidJavaException ex)
        {
            // Only a missing target activity becomes false. Any other Java error propagates to the
            // caller.
            if (ex.Message.Contains("ActivityNotFoundException"))
            {
                return false;
            }
            else
            {
                throw ex;

            }
        }
        // Reached once startActivity returns, and the post may still be cancelled in the other
        // app.
        return true;
    }
}
