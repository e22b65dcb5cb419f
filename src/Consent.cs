/*
 * Shows a consent dialog, stores the player's answer in PlayerPrefs and starts the ad SDK and
 * analytics according to that answer. Start first picks the privacy links and heading from the app
 * identifier. If the dialog is due, it fills the policy text from the built-in string or from a
 * downloaded file, and only then activates the buttons. The Accept and Decline handlers save the
 * choice, hide the dialog and call InitEveryThingAfterConsent, which passes the choice to
 * ConsoliAds and starts GameAnalytics only on acceptance. On later launches a stored acceptance
 * goes straight to that same initialization.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GameAnalyticsSDK;
public class Consent : MonoBehaviour
{
    private string appPackage;

    private string publisherID; 

    private string privacyLink;

    private string privacyTextLink;

    public  GameObject AcceptButton;

    public GameObject DeclineButton;

    public  GameObject PrivacyPolicyButton;

    public Text mText;

    public Text Heading;

    private string PolicyText = "This app tracks how you play this game for example you fail, complete a certain level. How much time you spend on it etc. This is done to improve gaming experience for you and provide a more enjoyable game to you. This app also uses an advertisement technology to show you relevant and personalized ads.\n\nFor above purposes this app process some of your information like app usage data, your device specifications and identifiers, ad engagement and location. No sensitive information is processed and shared with any one.\n\nThis information is shared with our advertisement partners to tailor your advertisement experience. Your consent is required to collect all above information otherwise you may not want to play this game.For more information, you can always visit our privacy policy.\n\nBy accepting this you will help us improve this game for you.\nThanks";

    /// <summary>
    /// Static, so it survives scene reloads within one session; OnApplicationQuit sets it back to
    /// true. Because of it, the first Start of a session enters the dialog branch even when an
    /// answer is already stored.
    /// </summary>
    private static bool firstRunOnly = true;


    // Use this for initialization
    void Start()
    {

        
        // Must run first: it sets privacyTextLink, which the download uses. It also throws for an
        // unrecognised app identifier, which stops Start before any dialog or ad setup.
        configureConsent();

        // With no stored value PlayerPrefs returns 0, which is NOT_ACCEPTED. So a fresh install
        // and a player who declined earlier both go through this branch on every launch.
        if (firstRunOnly || getConsentValue() == (int)PrivacyStatus.NOT_ACCEPTED)
        {
            if (ConsoliAds.isonConsoliAdsInitializationSuccessNull())
            {
                // Removing before adding keeps the handler from being attached twice if this code
                // runs again.
                ConsoliAds.onConsoliAdsInitializationSuccess -= onConsoliAdsInitialization;
                ConsoliAds.onConsoliAdsInitializationSuccess += onConsoliAdsInitialization;

            }

            firstRunOnly = false;

            // When offline, the download is skipped and the built-in text is shown at once.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {

                mText.text = PolicyText;
                enableAllButtons();
            }
            else
            {

                getTextFromWeb();
            }
        }

        // Stored acceptance: the dialog hides itself and initialization runs with the stored
        // value, without waiting for a button.
        if (getConsentValue() == (int)PrivacyStatus.ACCEPTED)
        {
            this.gameObject.SetActive(false);
            InitEveryThingAfterConsent(getConsentValue());
        }
    }

    /// <summary>
    /// Handler for the SDK's initialization event; it requests a rewarded video so one can be
    /// loaded before the player asks for it.
    /// </summary>
    public void onConsoliAdsInitialization()
    {
        ConsoliAds.Instance.LoadRewarded((int)AD_SOURCE.CONSOLIAD);
        Debug.Log("RewardedVideo:: Call sent to load in Utills");
    }

    private void setConsentValue(int status)
    {

        PlayerPrefs.SetInt("ConsentValue", status);
        log("Consent Set to Status.");

    }
    /// <summary>
    /// Reads the stored choice, defaulting to 0 (NOT_ACCEPTED) when nothing was saved.
    /// </summary>
    private int getConsentValue(){

        log("Consent Value is " + PlayerPrefs.GetInt("ConsentValue", 0));
       return PlayerPrefs.GetInt("ConsentValue", 0);

    }

    /// <summary>
    /// Any value other than the two PrivacyStatus members initializes nothing and only logs.
    /// </summary>
    void InitEveryThingAfterConsent(int ConsentValue)
    {

        if (ConsentValue == (int)PrivacyStatus.NOT_ACCEPTED)
        {

            ConsoliAds.Instance.initialize(false);
            log("Status is False");

        }
        else if (ConsentValue == (int)PrivacyStatus.ACCEPTED)
        {
            ConsoliAds.Instance.initialize(true);
            //call GA here only in case of ACCEPTED
            GameAnalyticsSDK.GameAnalytics.Initialize();
            log("Status is True");
        }

        log("Init with Value: " + ConsentValue);

    }

    public void ConsentAccepted()
    {
        
        // Saving before initializing lets the next launch take the stored-acceptance path in
        // Start.
        setConsentValue((int)PrivacyStatus.ACCEPTED);

        this.gameObject.SetActive(false);

        InitEveryThingAfterConsent((int)PrivacyStatus.ACCEPTED);

        log("Consent Accepted.");
    }

    public void ConsentDeclined()
    {
        // A stored decline does not stop the dialog from appearing on the next launch, because
        // Start treats NOT_ACCEPTED the same as no answer.
        setConsentValue((int)PrivacyStatus.NOT_ACCEPTED);

        this.gameObject.SetActive(false);

        InitEveryThingAfterConsent((int)PrivacyStatus.NOT_ACCEPTED);
        log("Consent Declined.");
    }

    public void PrivacyPolicy()
    {
        Application.OpenURL(privacyLink);
    }

    public void getTextFromWeb()
    {
            StartCoroutine(GetTextFromWWW());
    }

    public void OnApplicationQuit()
    {

        firstRunOnly = true;
        // Unhooks this component from the static event so the event no longer holds a reference to
        // it.
        ConsoliAds.onConsoliAdsInitializationSuccess -= onConsoliAdsInitialization;
        log("Consent Destroyed.");

    }

    private void configureConsent()
    {

       appPackage = Application.identifier;
        // Branches are tested in order using substring matches, so the first listed prefix found
        // anywhere in the identifier wins. An identifier that matches none leaves publisherID and
        // privacyLink null.
        if (appPackage.Contains("com.pelderix") || appPackage.Contains("com.selrobex") || appPackage.Contains("com.sniper.deer"))
        {
            privacyLink = "https://publisher-a.example/privacy";

            publisherID = "pub-XXXXXXXXXXXXXXXX";

            privacyTextLink = "https://www.publisher-a.example/inapp-privacy.txt";

            Heading.text = "Consent Required!";
        }
        else if (appPackage.Contains("com.elritro"))
        {

            privacyLink = "https://publisher-b.example/privacy/";

            publisherID = "pub-XXXXXXXXXXXXXXXX";

            privacyTextLink = "https://www.publisher-b.example/inapp-privacy.txt";

            Heading.text = "A Moment Please!";
        }
        else if (appPackage.Contains("com.ids"))
        {
            privacyLink = "https://publisher-c.example/privacy/";

            publisherID = "pub-XXXXXXXXXXXXXXXX";

            privacyTextLink = "https://www.publisher-c.example/inapp-privacy.txt";
            Heading.text = "Attention!";
        }
        else if (appPackage.Contains("com.tls") || appPackage.Contains("com.melrovik"))
        {
            privacyLink = "https://publisher-d.example/privacy/";

            publisherID = "pub-XXXXXXXXXXXXXXXX";

            privacyTextLink = "https://www.publisher-d.example/inapp-privacy.txt";
            Heading.text = "Action Required!";
        }
        else if (appPackage.Contains("com.bag")|| appPackage.Contains("com.galsatec"))
        {
            privacyLink = "https://publisher-e.example/privacy-policy.html";

            publisherID = "pub";

            privacyTextLink = "https://www.publisher-e.example/inapp-privacy.txt";
            Heading.text = "Personalized Ads!";
        }
        else if (appPackage.Contains("com.vg") || appPackage.Contains("com.lannezo") || appPackage.Contains("com.vital"))
        {
            privacyLink = "https://publisher-f.example/privacy-policy/";

            publisherID = "pub-XXXXXXXXXXXXXXXX";

            privacyTextLink = "https://www.publisher-f.example/inapp-privacy.txt";
            Heading.text = "Please Read!";
        } 
        else if (appPackage.Contains("com.nag"))
        {
            privacyLink = "https://publisher-g.example/privacy-policy/";

            publisherID = "pub-XXXXXXXXXXXXXXXX";

            privacyTextLink = "https://www.publisher-g.example/inapp-privacy.txt";
            Heading.text = "Personalized Ads";
        }
        else if (appPackage.Contains("com.ixvorio"))
        {
            privacyLink = "https://publisher-h.example/privacy/";

            publisherID = "pub-XXXXXXXXXXXXXXXX";

            privacyTextLink = "https://www.publisher-h.example/inapp-privacy.txt";
            Heading.text = "For Better Experience!";
        }
        else if (appPackage.Contains("com.play.io"))
        {
            privacyLink = "https://publisher-i.example/privacy-policy/";

            publisherID = "pub-XXXXXXXXXXXXXXXX";

            privacyTextLink = "https://www.publisher-i.example/inapp-privacy.txt";
            Heading.text = "Relevant Advertisements!";
        }

       

        // Throwing here stops Start, so a build whose identifier has no branch never shows the
        // dialog or initializes ads.
        if (publisherID == null || privacyLink == null)
        {
            throw new System.Exception("Privacy Policy or Publisher ID is NULL. No Ads will be Served. Please Fix.");
        }
        else
        {
            log("Privacy Policy Link: " + privacyLink);
        }

    }

    private IEnumerator GetTextFromWWW()
    {
        // Yielding on the request suspends the coroutine until the download finishes or fails.
        WWW www = new WWW(privacyTextLink);

        yield return www;

        // On any network error the built-in text stays, and the buttons are still enabled so the
        // player can answer.
        if (www.error != null)
        {
            Debug.Log("There was");
            mText.text = PolicyText;
            enableAllButtons();

        }
        else
        {
            // A response containing markup words such as div or script is taken to be an HTML
            // page, for example a server error page, and the built-in text is kept instead.
            if (www.text.Contains("head") || www.text.Contains("div") || www.text.Contains("element") || www.text.Contains("script"))
            {
                mText.text = PolicyText;
            }
            else
            {
                // Replaces this instance's built-in text with the downloaded plain text.
                PolicyText = www.text;
                mText.text = PolicyText;
            }
            enableAllButtons();
            
        }
    }

    /// <summary>
    /// Called in each outcome of Start's text loading, so the player can answer only once some
    /// policy text is on screen.
    /// </summary>
    public void enableAllButtons()
    {
        AcceptButton.SetActive(true);
        DeclineButton.SetActive(true);
        PrivacyPolicyButton.SetActive(true);
    }

    public void log(string msg)
    {
        Debug.Log("ConsentLog:" + msg);
    }

}

/// <summary>
/// NOT_ACCEPTED is 0 and ACCEPTED is 1; the 0 matches the PlayerPrefs default used in
/// getConsentValue.
/// </summary>
public enum PrivacyStatus { NOT_ACCEPTED, ACCEPTED }
