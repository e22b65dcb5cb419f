/*
 * Static helpers that send ad, rating and feedback requests to the ConsoliAds singleton and to a
 * native Android helper class. Every interstitial and banner request first checks areAdsRemoved.
 * That check is true when the RemoveAds flag in PlayerPrefs is 1 or the SDK reports its ads
 * hidden. removeAds sets the flag and hides whatever is showing. AD_LOCATION values are passed to
 * the SDK as integer placements.
 */
using UnityEngine;

public class ConsoliPELDERIXUtills
{

    /// <summary>
    /// Java class called through AndroidJavaClass to show the exit dialog and toast messages.
    /// </summary>
    private static string fullClassName = "com.pelderix.consoligssutils.Utills";
    private static string mainActivityClassName = "com.unity3d.player.UnityPlayerNativeActivity";
    public static void showExitAd()
    {
        AndroidJavaClass jc = new AndroidJavaClass(fullClassName);
        if (jc != null)
        {
            jc.CallStatic("showExitDialog");
        }
        // The exit interstitial still goes through showAd, so it is skipped once ads are removed.
        showAd((int)AD_LOCATION.EXIT);
    }

    public static void removeAds()
    {

        // The flag is saved, so ads stay removed on later launches.
        PlayerPrefs.SetInt("RemoveAds", 1);
        ConsoliAds.Instance.hideAllAds();
        ConsoliAds.Instance.HideBanner();


    }

    public static bool areAdsRemoved()
    {

        int value = PlayerPrefs.GetInt("RemoveAds", 0);
        // With no SDK instance the result is false, whatever the stored flag says.
        if (ConsoliAds.Instance == null)
        {
            Debug.Log("Consoli Instance is Null in RemoveAds Check.");
            return false;
        }


        if (value == 1 || ConsoliAds.Instance.isHideAd())
        {
            Debug.Log("Ads are Hidden");
            return true;
        }

        Debug.Log("Ads are NOT Hidden");

        return false;
    }

    public static void showAd(int index)
    {


        // MAIN_MENU (0) is rejected before the removal check, so that placement never shows an
        // interstitial.
        if (index == (int)AD_LOCATION.MAIN_MENU)
        {
            Debug.Log("Interestitial Cannot be Shown on MainMenu.");
            return;
        }

        if (!areAdsRemoved())
        {
            ConsoliAds.Instance.ShowInterstitial(index);
        }
        else
        {
            Debug.Log("Ads Are Removed. No Ads will be Shown.");
        }

    }

    public static void showBanner()
    {
        if (!areAdsRemoved())
        {
            ConsoliAds.Instance.ShowBanner((int)AD_LOCATION.BANNER);
        }
        else
        {
            Debug.Log("Ads Are Removed. Banner Ad will be Shown.");
        }

    }

    public static void hideBanner()
    {
        Debug.Log("Hiding Banner in Utils.");
        ConsoliAds.Instance.HideBanner();
    }


    public static void showRewardedVideo()
    {
        Debug.Log("Rewarded Button Clicked... showRewardedVideo");
        if (ConsoliAds.Instance.IsRewardedVideoAvailable((int)AD_SOURCE.CONSOLIAD))
        {
            Debug.Log("Rewarded Button Clicked... IsRewardedVideoAvailable " + (int)AD_SOURCE.CONSOLIAD);
            ConsoliAds.Instance.ShowRewardedVideo((int)AD_SOURCE.CONSOLIAD);
        }
        else
        {
            // When no video is ready, a load is requested so a later tap may succeed, and the
            // player sees a native toast instead.
            ConsoliAds.Instance.LoadRewarded((int)AD_SOURCE.CONSOLIAD);
            Debug.Log("Rewarded Button Clicked... NotRewardedVideoAvailable " + (int)AD_SOURCE.CONSOLIAD);
            AndroidJavaClass jc = new AndroidJavaClass(fullClassName);
            if (jc != null)
            {
                jc.CallStatic("showToast", "No Video is Availble, Please Try Later.");
            }

        }
    }

    public static void openRateApp()
    {

        Application.OpenURL(ConsoliAds.Instance.RateUsURL());
    }


    public static void sendFeedbackEmail()
    {

        string defaultBody = "Please Type Your Feedback Below";
        string defaultSubject = MyEscapeURL("Issues With: " + Application.productName + " Platform: " + Application.platform);
        defaultBody = MyEscapeURL(defaultBody);


        //open feedback page
        Application.OpenURL("mailto:" + ConsoliAds.Instance.SupportEmail() + "?subject=" + defaultSubject + "&body=" + defaultBody);
    }


    public static string MyEscapeURL(string url)
    {
        // EscapeURL encodes spaces as '+', while mailto fields expect %20. A literal '+' is
        // encoded as %2B first, so only spaces become %20. Example: "Please Type" becomes
        // "Please+Type", then "Please%20Type".
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public static void log(string msg)
    {
        Debug.Log(msg);
    }

}

/// <summary>
/// The values 0 to 5 are used as placement indices; MAIN_MENU is 0.
/// </summary>
public enum AD_LOCATION { MAIN_MENU, LEVEL_SELECTION, GAMEPLAY, PAUSE, EXIT, BANNER }

public enum AD_SOURCE { CONSOLIAD }
