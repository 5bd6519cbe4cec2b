/*
 * Opens links set in the Inspector, shares a text message through an Android send intent, and
 * reports upsell clicks and screen views to GameAnalytics and the GoogleAnalyticsV4 singleton.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class GeneralSharingiOSBridge
{
  
}

public class ShareManager : MonoBehaviour {
    /// <summary>
    /// None of these strings is set in code; their values come from the serialized component in the
    /// scene.
    /// </summary>
    [Header("App sharing")]

    public string storeLinkAndroid;
    public string storeLinkIOS;
    public string storeLinkAmazon;

   
    public string shareHeader;
    public string shareMessage;

    [Header("App Rating")]
    public string rateLinkAndroid;
    public string rateLinkIOS;
    public string rateLinkAmazon;

    [Header("Facebook Page")]
    public string facebookUrl;

    [Header("Upsell links")]
    public string gop2LinkAndroid;
    public string gop2LinkIOS;
    public string gop2LinkAmazon;
    [Space(5)]
    public string gop3LinkAndroid;
    public string gop3LinkIOS;
    public string gop3LinkAmazon;

    public void Like()
    {
        Application.OpenURL(facebookUrl);
    }

    public void Rate() {
            Application.OpenURL(rateLinkAndroid);
    }

    public void Share()
    {
        ShareAndroid();       
    }
    

    void ShareIOS()
    {
        
    }

    void ShareAndroid()
    {
        // The class handle is used only to read intent constants. Each setter returns the intent
        // itself, hence Call<AndroidJavaObject>. The subject is shareMessage, the title is
        // shareHeader, and the body text is just storeLinkAndroid.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), shareMessage);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), shareHeader);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), storeLinkAndroid);
        
        // The running Unity activity starts the intent, and the OS then chooses which app receives
        // the shared text.
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }

    public void ClickedUpsellSingleplayer()
    {
        //Update the Game Analytics
        GameAnalytics.NewDesignEvent("upsell:click:gop2:android", 1f);
        Application.OpenURL(gop2LinkAndroid);
        // Each click is recorded in both analytics services, after the store page has been
        // requested.
        GoogleAnalyticsV4.instance.LogEvent("Upsell", "GoP2", "clicked", 1);
    }

    public void ClickedUpsellMultiplayer()
    {
        //Update the Game Analytics
        GameAnalytics.NewDesignEvent("upsell:click:gop3:android", 1f);
        Application.OpenURL(gop3LinkAndroid);
        GoogleAnalyticsV4.instance.LogEvent("Upsell", "GoP3", "clicked", 1);
    }

    public static void AnalyticsLogScreen(string screen){
        // The null check lets screens be logged when that singleton isn't in the scene; the
        // GameAnalytics event below is still sent.
        if(GoogleAnalyticsV4.instance != null)
            GoogleAnalyticsV4.instance.LogScreen(screen);
      
        //Send information to the Game Analytics
        GameAnalytics.NewDesignEvent("Screen: "+screen, 1f);

        // The comparison ignores case, so "Upsell" or "UPSELL" also sends the extra upsell show
        // event, on top of the generic "Screen: " event.
        if (screen.ToLower() == "upsell") {
            GameAnalytics.NewDesignEvent("upsell:show:android", 1f);
        }
    }
}
