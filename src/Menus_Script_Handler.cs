/*
 * Runs the main menu scene: it switches between the main menu, level selection, weapon selection,
 * store, about and settings panels, and keeps level progress in PlayerPrefs. Awake publishes the
 * instance in msh, fills UI text, sets button visibility and reads the cash balance. OnEnable may
 * open the unlock-everything offer and subscribes to rewarded-ad events. Start plays menu music,
 * runs a five-second loading screen and can jump straight to level selection. Progress is the
 * unlockedLevelPref count: levelCheck turns it into unlocked level buttons, and PlayLevel reads
 * that state back from each button's first child before it opens weapon selection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Menus_Script_Handler : MonoBehaviour, IGSSInAppPurchases
{

    /// <summary>
    /// Main Menu Screen Buttons
    /// </summary>
    [Header("######### Main Menu Screen Stuff #########")]
    public GameObject PlayButton;
    /// <summary>
    /// Shown for five seconds by loadScreenDisplay, which then tries to show pending main-menu ads.
    /// </summary>
    public GameObject loadingScreenObject;
    public GameObject main_menu_screen;
    /// <summary>
    /// WeaponSelection must carry a WeaponSelectionScript, because OnEnable asks it whether every
    /// weapon is unlocked.
    /// </summary>
    public GameObject level_selection, WeaponSelection;
    public GameObject StoreDialogue, inAppSheet;
    /// <summary>
    /// unlockAllButton is hidden together with rewardedAdsButton once the unlock count reaches
    /// level.Length. RemoveAdsButton follows the "RemoveAds" pref, where 1 means the purchase was
    /// made.
    /// </summary>
    public GameObject unlockAllButton, RemoveAdsButton;
    public GameObject restore;
    public GameObject rewardedAdsButton;
    public GameObject privacyButton;

    /// <summary>
    /// About Us Screen Stuff
    /// </summary>
    [Header("######### About Us Screen Stuff #########")]
    public GameObject aboutUs_Dialoug;
    public GameObject aboutUsButton;
    /// <summary>
    /// Copied into aboutUs_Text_UI only once, in Awake, so later changes to this string do not
    /// reach the UI.
    /// </summary>
    public string aboutUs_text = null;
    public Text aboutUs_Text_UI;
    /// <summary>
    /// All of these are hidden in Awake when showSocialMediaButtons is false.
    /// </summary>
    public GameObject[] aboutUsDialoug_InteractiveButtons;

    /// <summary>
    /// Settings Screen Stuff
    /// </summary>
    [Header("######### Settings Screen Stuff #########")]
    public GameObject settings_Dialoug;
    /// <summary>
    /// changeQuality_Settings swaps these three between their ON and OFF sprites so that only the
    /// chosen preset shows ON.
    /// </summary>
    public Image lowButton, mediumButton, highButton;
    public Sprite lowButton_ON, mediumButton_ON, highButton_ON, lowButton_OFF, mediumButton_OFF, highButton_OFF;
    /// <summary>
    /// Opened by the visit methods. gPlus_Link opens without a click sound.
    /// </summary>
    public string fb_Link, youTube_Link, gPlus_Link, twitterLink;

    /// <summary>
    /// Level Selection Screen Stuff
    /// </summary>
    [Header("######### Level Selection Screen Stuff #########")]
    public GameObject[] level;
    /// <summary>
    /// Cached copy of the unlockedLevelPref count. level_selection_initaliztion and levelCheck
    /// refresh it, and the stored value defaults to 1, meaning one level is open.
    /// </summary>
    public int playerPrefUnlockValue;
    /// <summary>
    /// Mirror of MyGameConstants.getCash, refreshed only by UpdateCash.
    /// </summary>
    public int cash;
    public Text cashText;

    /// <summary>
    /// Other Important Variables Stuff
    /// </summary>
    [Header("######### Other Important Variables Stuff #########")]
    public bool inLevelSelection;
    public bool showSocialMediaButtons;
    public string currentPrivacyLink;
    public bool isActionGame;

    /// <summary>
    /// Clear all Data
    /// </summary>
    [Header("######### CLEAR ALL DATA (EDITOR ONLY) #########")]
    public bool clearData;

    //###### Level Unlock Offers
    public GameObject LevelUnlockAllDialogue;            //LevelOption Dialogue
    /// <summary>
    /// Offer panel that OnEnable opens on every third enable while something is still left to buy.
    /// </summary>
    public GameObject UnlockEverythingDialogue;

    /// <summary>
    /// The loaded menu, set in Awake; the store reaches level selection through it.
    /// </summary>
    public static Menus_Script_Handler msh;
    void Awake()
    {   
        // Set before anything else so MyStoreHandler can reach this menu. If a second menu
        // instance wakes, it replaces the first.
        msh = this;
        // Resets whatever time scale a previous scene left behind, so menu coroutines and
        // WaitForSeconds run at normal speed.
        Time.timeScale = 1;
        
        //##################### Setting Strings #########################
        aboutUs_Text_UI.text = aboutUs_text;

        //#################### IMAGES/BUTTONS resize to SetNativeSize #################3
        if (privacyButton.GetComponent<Image>() != null)
        {
            // Resizes the privacy button image to its sprite's own pixel size.
            privacyButton.GetComponent<Image>().SetNativeSize();
        }

        //#################### Disable Social Media Buttons on AboutUs Dialogue ####################

        if (!showSocialMediaButtons)
        {
            // Hides every social media and interactive button listed on the about dialogue.
            for (int i = 0; i < aboutUsDialoug_InteractiveButtons.Length; i++)
            {
                aboutUsDialoug_InteractiveButtons[i].SetActive(false);
            }
        }

        //#################### InApp Stuff Method Calling ##########################

        if (PlayerPrefs.GetInt("RemoveAds", 0) == 1)
        {
            // A stored value of 1 means ads were already removed, so the buy button is hidden.
            RemoveAdsButton.SetActive(false);
        }
        else
        {
            // With no stored value, the default of 0 shows the button.
            RemoveAdsButton.SetActive(true);
        }

        //################### Unlock Other First Weapon in the Bridge Scene ##########
        PlayerPrefs.SetInt(MyGameConstants.weaponsPref + 2, 1);
        // On the first run, getCash also seeds the starting balance of 10 coins.
        UpdateCash();
    }

    void OnEnable()
    {
        // OfferTimer counts menu enables. The check runs when the count is a multiple of 3, so on
        // the 1st, 4th and 7th enable (counts 0, 3 and 6).
        if (PlayerPrefs.GetInt(MyGameConstants.OfferTimer, 0) % 3 == 0)
        {
            // The offer opens only if something is still unbought: the level count differs from
            // level.Length, a weapon is locked, or ads are still on.
            if (PlayerPrefs.GetInt(MyGameConstants.unlockedLevelPref, 1) != level.Length ||           //check all levels  
                !WeaponSelection.GetComponent<WeaponSelectionScript>().areAllWeaponsUnlocked() ||   //Check All weapons
                PlayerPrefs.GetInt("RemoveAds", 0) == 0)                                            //Check Remove Ads
            {
                UnlockEverythingDialogue.SetActive(true);
            }
        }
        // The counter increases after the check, so the very first enable sees 0 and can show the
        // offer.
        PlayerPrefs.SetInt(MyGameConstants.OfferTimer, PlayerPrefs.GetInt(MyGameConstants.OfferTimer, 0) + 1);

        // Subscribed here and removed in OnDisable, so a disabled menu gets no ad callbacks.
        ConsoliAds.onRewardedVideoAdShownEvent += rewardedAdCompleted;
    }

    void OnDisable()
    {
        ConsoliAds.onRewardedVideoAdShownEvent -= rewardedAdCompleted;
    }
    public void UpdateCash()
    {
        // Reads the stored balance each time, so changes made by the store appear after this call.
        cash = MyGameConstants.getCash();
        cashText.text = cash.ToString();
    }
    public void privacyButton_Click()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();

        // Opens a fixed privacy page address after the click sound.
        Application.OpenURL("http://studio.example/privacy/");
    }
    void Start()
    {
        // Needs SoundManager_Script._instance to exist already, because this call has no null
        // check.
        SoundManager_Script._instance.playMusic_Sound(SoundManager_Script._instance.mmSound);            //mainMenu Music

        // Keeps the loading overlay up for five seconds before the menu is usable.
        StartCoroutine(loadScreenDisplay());

        // A stored "Yes" opens level selection at once. The key is deleted later by
        // showMainMenuAds, after the loading delay. GetString returns an empty string when the key
        // is missing, so Equals is safe here.
        if(PlayerPrefs.GetString("Coming_From_GP").Equals("Yes") )
        {
            playButton();
        }

    }

    public void showRewardedAd()
    {
        // The result comes back through onRewardedVideoAdShownEvent to rewardedAdCompleted while
        // this menu is enabled.
        ConsoliPELDERIXUtills.showRewardedVideo();
    }

    /// <summary>
    /// Any rewarded ad shown while this menu is enabled unlocks one more level, including ads
    /// started from the store, because both handlers listen to the same event. Once every level
    /// is unlocked the count stays at level.Length.
    /// </summary>
    public void rewardedAdCompleted()
    {
        // Adds one level only while the count is below level.Length, so a count of 9 with 10
        // levels becomes 10 and then stays there.
        if (PlayerPrefs.GetInt(MyGameConstants.unlockedLevelPref, 1) < level.Length)
            PlayerPrefs.SetInt(MyGameConstants.unlockedLevelPref, PlayerPrefs.GetInt(MyGameConstants.unlockedLevelPref, 1) + 1);
        // Logs the count after the update, even when it was already at the cap.
        CustomAnalytics.logDesignEvent("User Unlocked Level No " + PlayerPrefs.GetInt(MyGameConstants.unlockedLevelPref, 1) + " from Rewarded Ad");
        if (PlayerPrefs.GetInt(MyGameConstants.unlockedLevelPref) >= level.Length)
        {
            unlockAllButton.SetActive(false);
            rewardedAdsButton.SetActive(false);
        }
        // Refreshes the lock overlays so the new level opens without reloading the scene.
        levelCheck();
    }


    public void loadStore()
    {
        // Sets the store's flag so its own rewarded-ad handler starts granting coins.
        MyStoreHandler.myStoreInstance.initStore();
    }
    //######## loads Pending Interstitials on Main menu entering Load(5) second delayed.
    void showMainMenuAds()
    {
        //######## AppLovinAd ads after Google PLus.
        if (PlayerPrefs.GetInt("ChartBoastPart") == 1)
        {
            // Two steps: a return from the Coming_From_GP path sets ChartBoastPart to 1 without an
            // ad, and the next call shows the level-selection ad and clears the flag.
            ConsoliPELDERIXUtills.showAd((int)AD_LOCATION.LEVEL_SELECTION);
            // Cleared straight away so the ad shows only once for each flag.
            PlayerPrefs.SetInt("ChartBoastPart", 0);
        }
        if (PlayerPrefs.GetString("Coming_From_GP").Equals("Yes"))
        {
            // Deleted so the next menu entry no longer jumps to level selection.
            PlayerPrefs.DeleteKey("Coming_From_GP");
            // Arms the flag for the next call of this method, for example from backButton.
            PlayerPrefs.SetInt("ChartBoastPart", 1);
        }
    }


    /// <summary>
    /// Started once from Start. It shows the loading screen, waits, hides it and then calls
    /// showMainMenuAds.
    /// </summary>
    IEnumerator loadScreenDisplay()
    {
        loadingScreenObject.SetActive(true);
        // Scaled time, but Awake set timeScale to 1, so this is five real seconds.
        yield return new WaitForSeconds(5.0f);
        loadingScreenObject.SetActive(false);
        //##### try showing ads here...
        showMainMenuAds();
    }

    void Update()
    {
        // The Escape key shows an exit ad on the main menu, and acts as backButton in level
        // selection.
        if (inLevelSelection == false)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.Log("Interstitial Call Sent Now Show Ad = AppExit Interstitial");
                ConsoliPELDERIXUtills.showExitAd();
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                backButton();
            }
        }
    }
    //###################3# AboutUs Dialoug Stuff ####################
    public void aboutUsDialoug(bool show)
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();

        // The else-if branch covers every remaining case, so the dialogue is always shown or
        // hidden.
        if (show)
        {
            aboutUs_Dialoug.SetActive(true);
        }
        else if (!show)
        {
            aboutUs_Dialoug.SetActive(false);
        }
    }
    //###################### Settings Stuff ########################
    public void settingsDialoug(bool show)
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();

        // Same show or hide pattern as aboutUsDialoug, for the settings panel.
        if (show)
        {
            settings_Dialoug.SetActive(true);
        }
        else if (!show)
        {
            settings_Dialoug.SetActive(false);
        }
    }
    //################## AboutUs Dialoug Interactive Buttons ###############
    public void rateUSButton()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        CustomAnalytics.logDesignEvent("User Rated from Main Menu Button");
        // Logs the event before opening the rate page.
        ConsoliPELDERIXUtills.openRateApp();
    }
    public void moreAppsButton()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        CustomAnalytics.logDesignEvent("User Opened more App from Main Menu");
        // The address comes from ConsoliAds.Instance at click time.
        Application.OpenURL(ConsoliAds.Instance.MoreFunURL());
    }
    public void visitFacebook()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        // The facebook, youtube and twitter links open after a click sound, all through the same
        // pattern.
        Application.OpenURL(fb_Link);
    }
    public void visitYoutube()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        Application.OpenURL(youTube_Link);
    }
    public void visitTwitter()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        Application.OpenURL(twitterLink);
    }
    public void visitGooglePlus()
    {
        // Unlike the other link buttons, this one plays no click sound.
        Application.OpenURL(gPlus_Link);
    }
    //#################### InappStuff ##############################    
    public void StoreOnClick(bool open)
    {
        // Closing the store refreshes cash, because coin packs and video rewards change the stored
        // balance while it is open.
        StoreDialogue.SetActive(open);
        if(!open)
        {
            UpdateCash();
        }
    }

    public void playButton()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();

        //############ Deactivate Screens etc...
        main_menu_screen.SetActive(false);
        // Level selection turns on before inLevelSelection, so Update sends Escape to backButton
        // from the next frame.
        level_selection.SetActive(true);
        inLevelSelection = true;
        // Decides which buy buttons and offer panel to show, and unlocks the level buttons.
        level_selection_initaliztion();
    }
    //###################### Quality Settings Stuff ########################

    public void changeQuality_Settings(int quality)
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        // Choices 1, 2 and 3 map to Unity quality levels 1, 3 and 5. Any other value changes
        // nothing and plays only the click sound.
        switch (quality)
        {
            case 1:
                // The false argument skips the expensive changes of the new quality level. vSync
                // is turned off in each preset.
                QualitySettings.SetQualityLevel(1, false);
                QualitySettings.vSyncCount = 0;
                QualitySettings.antiAliasing = 0;
                lowButton.sprite = lowButton_ON;
                mediumButton.sprite = mediumButton_OFF;
                highButton.sprite = highButton_OFF;
                break;
            case 2:
                // The medium preset uses quality level 3.
                QualitySettings.SetQualityLevel(3, false);
                QualitySettings.vSyncCount = 0;
                QualitySettings.antiAliasing = 0;
                lowButton.sprite = lowButton_OFF;
                mediumButton.sprite = mediumButton_ON;
                highButton.sprite = highButton_OFF;
                break;
            case 3:
                // The high preset uses quality level 5.
                QualitySettings.SetQualityLevel(5, false);
                QualitySettings.vSyncCount = 0;
                // Only the high preset turns antiAliasing on (2 samples); low and medium turn it off.
                QualitySettings.antiAliasing = 2;
                lowButton.sprite = lowButton_OFF;
                mediumButton.sprite = mediumButton_OFF;
                highButton.sprite = highButton_ON;
                break;
        }
    }
    public void RestoreButtonClick()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        // Passes this menu as the callback target for the restore request.
        PELDERIXInAppPurchases.restorePurchases(this);
    }

    public void level_selection_initaliztion()
    {
        // Resets the time scale again, because this also runs from Start and after purchases.
        Time.timeScale = 1;
        playerPrefUnlockValue = PlayerPrefs.GetInt(MyGameConstants.unlockedLevelPref, 1);
        {
            // Once every level is open, the unlock and rewarded-ad buttons and the offer are
            // hidden, and the level grid is shown.
            if (playerPrefUnlockValue >= level.Length)
            {
                unlockAllButton.SetActive(false);
                rewardedAdsButton.SetActive(false);
                LevelUnlockAllDialogue.SetActive(false);
                level[0].transform.parent.parent.gameObject.SetActive(true);
            }
            else if (playerPrefUnlockValue == 3 || playerPrefUnlockValue == 6)
            {
                // At exactly 3 or 6 unlocked levels, the unlock-all offer replaces the level grid.
                // The grid is taken as the grandparent of level[0].
                LevelUnlockAllDialogue.SetActive(true);
                level[0].transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                LevelUnlockAllDialogue.SetActive(false);
                // Any other count below level.Length shows the grid with no offer.
                level[0].transform.parent.parent.gameObject.SetActive(true);
            }
        }
        CustomAnalytics.logDesignEvent("Showing Level Selection Screen");
        // Runs after the branch so the overlays match the count just read.
        levelCheck();
        
        
    }

    /// <summary>
    /// Hides both overlay children (index 0 and 1) on each unlocked level. The stored count can pass
    /// level.Length (clearing the last level adds one), so the loop stops at the last level.
    /// </summary>
    public void levelCheck()
    {
        playerPrefUnlockValue = PlayerPrefs.GetInt(MyGameConstants.unlockedLevelPref, 1);
        for (int i = 0; i < playerPrefUnlockValue && i < level.Length; i++)
        {
            // Child 0 is also the lock flag that PlayLevel tests, so hiding it marks the level as
            // playable.
            level[i].transform.GetChild(0).gameObject.SetActive(false);
            level[i].transform.GetChild(1).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Player Selected a level from best way 1 2 3 4 levels..
    /// </summary>
    /// <param name="levelNumber"></param>    
    public void PlayLevel(int levelNumber)
    {
        // levelNumber is 1-based, so PlayLevel(3) checks level[2]. A level still showing its first
        // child is locked and the click does nothing. A value of 0 or above level.Length goes out
        // of range.
        if (level[levelNumber - 1].transform.GetChild(0).gameObject.activeSelf == false)
        {
            if(SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
            // Stores the chosen level number for whatever loads after weapon selection.
            PlayerPrefs.SetInt(MyGameConstants.currentLevelPref, levelNumber);
            ShowWeaponSelection();
        }
    }

    //##################### Show Weapon Selection Screen ###################################
    public void ShowWeaponSelection()
    {
        // Only opens the panel. The level choice was saved just before this call.
        WeaponSelection.SetActive(true);
    }

    public void backButton()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        main_menu_screen.SetActive(true);
        level_selection.SetActive(false);
        // Clearing the flag makes Escape show the exit ad again.
        inLevelSelection = false;
        
        // May show the ad armed by the Coming_From_GP path.
        showMainMenuAds();
        UpdateCash();
    }

    public void unlockAllButtonPressed()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        // SKUS index 1 is the unlock-all purchase in both callbacks.
        handlerIAPItem(PELDERIXInAppPurchases.instance.SKUS[1].ID);
    }

    public void RemoveAdsButtonPressed()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        // SKUS index 0 is the remove-ads purchase.
        handlerIAPItem(PELDERIXInAppPurchases.instance.SKUS[0].ID);
    }

    public void handlerIAPItem(string id)
    {
        // This menu receives the purchase result, not the store.
        PELDERIXInAppPurchases.PurchaseItem(id, this);
    }

    // This function is called when a purchase is cancelled or failed
    public void PurchaseFailed(string Id)
    {
        // Only logs for SKUs 0 and 1. Other IDs are ignored.
        if (PELDERIXInAppPurchases.instance.SKUS[0].ID.Equals(Id))
        {
            Debug.Log("######################## Remove Ads InApp Canceled ###########################");
        }
        if (PELDERIXInAppPurchases.instance.SKUS[1].ID.Equals(Id))
        {
            Debug.Log("######################## Unlock All(Levels) InApp Canceled ###########################");
        }
    }

    // This function is called when a purchase is successful
    public void PurchaseSuccessful(string Id)
    {
        // Separate if blocks compare the ID against each SKU in turn.
        if (Id.Equals(PELDERIXInAppPurchases.instance.SKUS[0].ID))
        {
            CustomAnalytics.logDesignEvent("Remove Ads In Apps Purchased Successfully");
            // ConsoliPELDERIXUtills.removeAds turns ads off, and the button is hidden here at
            // once.
            ConsoliPELDERIXUtills.removeAds();
            RemoveAdsButton.SetActive(false);
        }
        if(Id.Equals(PELDERIXInAppPurchases.instance.SKUS[1].ID))
        {
            CustomAnalytics.logDesignEvent("Unlock All Levels In Apps Purchased Successfully");
            // Sets the unlock count straight to level.Length, where a later rewarded ad leaves it.
            PlayerPrefs.SetInt(MyGameConstants.unlockedLevelPref, level.Length);
            // Re-runs the panel setup so the buttons, offer and overlays match the new count.
            level_selection_initaliztion();
        }
    }
}
