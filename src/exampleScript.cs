/*
 * Demo component whose public methods are UI hooks that forward to the ad helpers, the purchase
 * manager, analytics and scene loading. It implements IGSSInAppPurchases, so passing itself to
 * PurchaseItem sends the purchase result back to PurchaseSuccessful or PurchaseFailed. It listens
 * to the SDK's rewarded-video completion event from Start until OnDestroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class exampleScript : MonoBehaviour, IGSSInAppPurchases
{
    private bool purchaseSuccess;
    public GameObject facebookNativeAdPanel;
    // Use this for initialization
    void Start()
    {
        ConsoliAds.onRewardedVideoAdCompletedEvent += onRewardedVideoAdCompleted;
    }

    void OnDestroy()
    {
        // Unsubscribing stops the static event from calling into this component after it is
        // destroyed, for example on a scene change.
        ConsoliAds.onRewardedVideoAdCompletedEvent -= onRewardedVideoAdCompleted;
    }

    #region IAP Functionalities

    public void purchaseIAppItem()
    {
        // Needs the singleton set in Awake and at least one entry in its SKUS list; it buys the
        // first entry.
        PELDERIXInAppPurchases.PurchaseItem(PELDERIXInAppPurchases.instance.SKUS[0].ID, this);
    }

    #endregion IAP Functionalities

    #region ConsoliAdsUtills
    public void showBanner()
    {

        Debug.Log("Showing Banner.");
        ConsoliPELDERIXUtills.showBanner();
    }

    public void hideBanner()
    {
        Debug.Log("Hiding Banner.");
        ConsoliPELDERIXUtills.hideBanner();
    }

    public void showExitAd()
    {
        ConsoliPELDERIXUtills.showExitAd();
    }

    public void showRewardedVideo()
    {

        ConsoliPELDERIXUtills.showRewardedVideo();

        Debug.Log("Rewarded Button Clicked...");
    }

    public void showPauseAd()
    {
        ConsoliPELDERIXUtills.showAd((int)AD_LOCATION.PAUSE);
    }

    public void showGamePlayAd()
    {
        ConsoliPELDERIXUtills.showAd((int)AD_LOCATION.GAMEPLAY);
    }

    public void showMainMenu()
    {
        // Always refused, because showAd rejects the MAIN_MENU placement.
        ConsoliPELDERIXUtills.showAd((int)AD_LOCATION.MAIN_MENU);
    }

    public void logEvent()
    {
        CustomAnalytics.logLevelCompleted("Level","1");
        CustomAnalytics.logLevelFailed("Level","1");
        CustomAnalytics.logLevelStarted("Level","1");
        CustomAnalytics.logDesignEvent("UserOpenedStore");

        CustomAnalytics.logLevelStarted("Mode1", "Level", "1");

    }

    public void sendFeedbackEmail()
    {

        ConsoliPELDERIXUtills.sendFeedbackEmail();
    }

    public void rateApp()
    {

        ConsoliPELDERIXUtills.openRateApp();
    }

    public void showLevelSelectionAd()
    {

        ConsoliPELDERIXUtills.showAd((int)AD_LOCATION.LEVEL_SELECTION);

    }

    #endregion ConsoliAdsUtills

    public void PurchaseSuccessful(string sku)
    {
        // onRestoreTransactionsFinished also calls this method, passing "restored" in place of a
        // product ID.
        purchaseSuccess = true;
        Debug.Log("Purchase Success with SKU::" + sku);
    }

    public void PurchaseFailed(string sku)
    {

        Debug.Log("Purchase Cancelled with SKU::" + sku);
    }

    public void onRewardedVideoAdCompleted()
    {

        // Runs for each completed rewarded video while this component exists; the reward would be
        // granted here.
        Debug.Log("Rewarded Video Ad Shown...User shall be reawarded Here.");
    }

    public void signinSuccess()
    {
        Debug.Log("Google Game Center SIgned in Success Client.");
    }

    public void signinFail()
    {

        Debug.Log("Google Game Center SIgned in FAIL Client.");
    }

    public void LoadNativeScene()
    {
        // Scenes are loaded by build index: 1 here and 0 in backToMenu.
        SceneManager.LoadScene(1);

    }

    public void backToMenu()
    {

        SceneManager.LoadScene(0);
    }

	public void showNativeAd()
	{
	    // The panel is optional in the inspector; without it, only a log line is written.
	    if (facebookNativeAdPanel != null)
	    {
			facebookNativeAdPanel.SetActive(true);
	    }
	    else
	    {
			Debug.Log("Facebook Native : Panel is Null.");
	    }
	}

}
