using UnityEngine;
using Evtelio.Services;

public class ShareFunction : MonoBehaviour
{
    /// <summary>
    /// This always takes the Android path, whatever the runtime platform.
    /// </summary>
    public void ShareAppLink()
    {
        ShareAndroid();
    }

    /// <summary>
    /// This builds an ACTION_SEND intent and opens the system share chooser from Unity's current
    /// activity. AndroidJavaClass only works on an Android player.
    /// </summary>
    private void ShareAndroid()
    {
        //create new sharing intent and get current activity
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        //link with place to share and set activity to send
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");

        //get current text loaded in Localization table.
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), LocalizationSupport.GetString("str_ShareText"));
        // The share text is the localised message, then a space, then the localised URL.
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), LocalizationSupport.GetString("str_ShareText") + " " + LocalizationSupport.GetString("str_ShareURL") );

        //get current activity
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        //setting chooser
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");

        //start chooser
        currentActivity.Call("startActivity", chooser);
    }

    /// <summary>
    /// This is empty, and nothing calls it.
    /// </summary>
    private void ShareIOS()
    {
    }
}
