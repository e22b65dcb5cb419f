/*
 * Checks the game's rules at their edges: consent outcomes, ad refusals, paid and unpaid
 * purchases, menu offers, store cost limits, mission weapon picks, rewards and end events, and
 * what the command driver refuses. Each class extends GameTest, so every fact starts from reset
 * statics and empty PlayerPrefs. A pref set before Start stands for a value saved by an earlier
 * run, because Start itself clears nothing. Purchases stay unpaid until the test calls Pay, and
 * the online consent text comes from an HttpClient whose answers the test supplies.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ConsentRules : GameTest
{
    [Fact]
    public void DeclineStartsAdsWithoutConsentAndLeavesAnalyticsOff()
    {
        Start();
        // Declining stores 0, still starts ads but without consent, and never starts analytics;
        // the rate button shows that declining leaves the menu working.
        Do("Consent ConsentDeclined", "Menus rateUSButton");
        Assert.Equal(0, Pref("ConsentValue"));
        Assert.False(Obj("Consent").activeSelf);
        Assert.Contains("[ads] initialized, user consent False", Out);
        Assert.DoesNotContain("[analytics]", Out);
    }

    [Fact]
    public void UnknownPackageStopsWithTheConsentError()
    {
        // The --id argument sets the app's package; for this unknown one the start prints the
        // consent error and ads never start.
        Start("--id", "org.unknown.game");
        Assert.Contains("Exception: Privacy Policy or Publisher ID is NULL. No Ads will be Served. Please Fix.", Out);
        Assert.DoesNotContain("[ads] initialized", Out);
    }

    [Fact]
    public void LaterStartWithConsentHidesTheDialogAndStartsEverything()
    {
        // Set before Start to stand for consent given on an earlier run.
        PlayerPrefs.SetInt("ConsentValue", 1);
        Start();
        Assert.False(Obj("Consent").activeSelf);
        Assert.Contains("[ads] initialized, user consent True", Out);
        Assert.Contains("[analytics] initialized", Out);
    }

    [Fact]
    public void QuittingResetsTheFirstRunFlag()
    {
        Start();
        // Quitting destroys the consent object. The later menu visit loads a rewarded video only
        // if consent runs again with the saved value, and that happens only if quitting reset the
        // first-run flag.
        Do("quit");
        Assert.Contains("ConsentLog:Consent Destroyed.", Out);
        PlayerPrefs.SetInt("ConsentValue", 1);
        Do("Example backToMenu", "wait 0.1");
        Assert.Contains("[ads] rewarded video loaded", Out);
    }

    /// <summary>
    /// Stands in for the network: a body gives 200 with that text, and null gives 404, which
    /// HttpClient.GetStringAsync turns into a failed download.
    /// </summary>
    class Answer : HttpMessageHandler
    {
        readonly string body;
        public Answer(string body) { this.body = body; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token) =>
            Task.FromResult(new HttpResponseMessage(body == null ? HttpStatusCode.NotFound : HttpStatusCode.OK) { Content = new StringContent(body ?? "") });
    }

    [Theory]
    [InlineData("Our own policy.", "Our own policy.")]
    [InlineData("<div>Policy</div>", "This app tracks")]
    [InlineData(null, "This app tracks")]
    public void OnlineUsesTheDownloadedTextUnlessItFailsOrLooksLikeHtml(string download, string shown)
    {
        WWW.client = new HttpClient(new Answer(download));
        Start("--online");
        // The download finishes on another thread, so the loop polls up to 200 times, sleeping 5
        // ms and advancing the game 0.02 seconds each time, until Accept shows.
        for (int i = 0; i < 200 && !Find<Consent>("Consent").AcceptButton.activeSelf; i++)
        {
            Thread.Sleep(5);
            Do("wait 0.02");
        }
        // Plain downloaded text is shown as is; text with HTML tags and a failed download both
        // fall back to the built-in policy starting "This app tracks".
        Assert.StartsWith(shown, Find<Consent>("Consent").mText.text);
        Assert.True(Find<Consent>("Consent").AcceptButton.activeSelf);
    }
}

public class AdRules : GameTest
{
    [Fact]
    public void RemovedAdsShowNothing()
    {
        // Saved before Start, so no interstitial or banner is ever printed and the menu hides its
        // remove-ads button.
        PlayerPrefs.SetInt("RemoveAds", 1);
        Start();
        Do("Example showGamePlayAd", "Example showBanner");
        Assert.DoesNotContain("[ads] interstitial", Out);
        Assert.DoesNotContain("[ads] banner at", Out);
        Assert.False(Menus.RemoveAdsButton.activeSelf);
    }

    [Fact]
    public void MainMenuPlacementIsRefused()
    {
        Start();
        // The main menu placement is refused with a message, and no interstitial is printed.
        Do("Example showMainMenu");
        Assert.Contains("Interestitial Cannot be Shown on MainMenu.", Out);
        Assert.DoesNotContain("[ads] interstitial", Out);
    }

    [Fact]
    public void NoLoadedVideoRequestsOneAndShowsAToast()
    {
        Start();
        // Without consent no video has been loaded, so the request loads one and shows a toast
        // instead, and no level is unlocked.
        Do("Menus showRewardedAd");
        Assert.Contains("[ads] rewarded video loaded", Out);
        Assert.Contains("showToast(No Video is Availble, Please Try Later.)", Out);
        Assert.Equal(0, Pref(MyGameConstants.unlockedLevelPref));
    }

    [Fact]
    public void FeedbackMailEscapesSubjectAndBody()
    {
        Start();
        Do("Example sendFeedbackEmail");
        // Spaces in the mail link must become %20 and colons %3A; the subject carries the product
        // name and the platform.
        Assert.Contains("[device] open mailto:support@studio.example?subject=Issues%20With%3A%20Example%20Shooter%20Platform%3A%20Android"
            + "&body=Please%20Type%20Your%20Feedback%20Below", Out);
    }
}

public class PurchaseRules : GameTest
{
    [Fact]
    public void UnpaidPurchaseChangesNothingAndClosesTheSheet()
    {
        Start();
        // The sheet closes even though the purchase was unpaid, and levels and cash stay as they
        // were.
        Do("Menus unlockAllButtonPressed", "MyStore buyInApp 2");
        Assert.Equal(0, Pref(MyGameConstants.unlockedLevelPref));
        Assert.Equal(10, MyGameConstants.getCash());
        Assert.False(Obj("InAppSheet").activeSelf);
    }

    [Fact]
    public void PaidStorePurchasesDeliverEachItem()
    {
        Start();
        Do("Menus playButton");
        // SKUs 2, 3 and 4 pay 1000, 5000 and 10000 coins, so cash ends at 10 + 1000 + 5000 + 10000
        // = 16010.
        foreach (var sku in new[] { 2, 3, 4 })
        {
            Do("MyStore buyInApp " + sku);
            Pay(sku);
        }
        Assert.Equal(10 + 1000 + 5000 + 10000, MyGameConstants.getCash());
        Do("MyStore buyInApp 1");
        Pay(1);
        // SKU 1 unlocks all 10 levels, and the last level button (index 9) loses its child-1
        // marker.
        Assert.Equal(10, Pref(MyGameConstants.unlockedLevelPref));
        Assert.False(Menus.level[9].transform.GetChild(1).gameObject.activeSelf);
        Do("MyStore buyInApp 5");
        Pay(5);
        // SKU 5 grants the vehicle saved under "Car4", and SKU 6 removes ads.
        Assert.Equal(1, Pref("Car4"));
        Do("MyStore buyInApp 6");
        Pay(6);
        Assert.Equal(1, Pref("RemoveAds"));
        // With ads removed and everything unlocked, both the store's remove-ads and unlock-all
        // buttons are hidden.
        Assert.False(Obj("StoreRemoveAdsButton").activeSelf || Obj("StoreUnlockAllButton").activeSelf);
    }

    [Fact]
    public void MenuUnlockAllPurchaseUnlocksEveryLevel()
    {
        Start();
        Do("Menus unlockAllButtonPressed");
        Pay(1);
        Assert.Equal(10, Pref(MyGameConstants.unlockedLevelPref));
        Assert.False(Menus.unlockAllButton.activeSelf);
        Assert.False(Menus.level[9].transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void RestoreWorksOnlyOnAppleAndOnlyOnceInitialised()
    {
        // A store created before Start asks for a restore before purchases are initialized, which
        // fails at once.
        var early = new GameObject("Early").AddComponent<MyStoreHandler>();
        PELDERIXInAppPurchases.restorePurchases(early);
        Assert.Contains("RestorePurchases FAIL. Not initialized.", Out);
        Start();
        Do("Menus RestoreButtonClick");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", Out);
        // Restore is refused on Android; switching the static platform to iPhone lets the same
        // request continue.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Do("MyStore RestoreButtonClick");
        Assert.Contains("RestorePurchases continuing: True", Out);
    }
}

public class MenuRules : GameTest
{
    [Fact]
    public void OfferOpensOnEveryThirdVisitWhileSomethingIsUnbought()
    {
        // The offer opens on the first menu visit, stays shut on the second and third, and opens
        // again on the fourth.
        Start();
        Assert.True(Menus.UnlockEverythingDialogue.activeSelf);
        Do("load 1", "load 1");
        Assert.False(Menus.UnlockEverythingDialogue.activeSelf);
        Do("load 1");
        Assert.True(Menus.UnlockEverythingDialogue.activeSelf);
        // Once all 10 levels, ad removal and weapons 3 to 7 are owned, the seventh visit, which
        // would be an offer visit, stays shut.
        PlayerPrefs.SetInt(MyGameConstants.unlockedLevelPref, 10);
        PlayerPrefs.SetInt("RemoveAds", 1);
        for (int i = 3; i <= 7; i++) PlayerPrefs.SetInt(MyGameConstants.weaponsPref + i, 1);
        Do("load 1", "load 1", "load 1");
        Assert.False(Menus.UnlockEverythingDialogue.activeSelf);
    }

    [Theory]
    [InlineData(3)]
    [InlineData(6)]
    public void UnlockAllDialogOpensAtThreeOrSixLevels(int unlocked)
    {
        // With 3 or 6 levels unlocked, opening level selection shows the unlock-all dialog in
        // place of the level panel. The child-1 marker is gone from the last open level and still
        // shown on the first locked one.
        PlayerPrefs.SetInt(MyGameConstants.unlockedLevelPref, unlocked);
        Start();
        Do("Menus playButton");
        Assert.True(Menus.LevelUnlockAllDialogue.activeSelf);
        Assert.False(Obj("LevelPanel").activeSelf);
        Assert.False(Menus.level[unlocked - 1].transform.GetChild(1).gameObject.activeSelf);
        Assert.True(Menus.level[unlocked].transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void EveryLevelUnlockedHidesTheUnlockButtons()
    {
        // 11 is the value after clearing the last of the 10 levels; all unlock prompts hide, and
        // no exception is printed from reading past the level buttons.
        PlayerPrefs.SetInt(MyGameConstants.unlockedLevelPref, 11);
        Start();
        Do("Menus playButton");
        Assert.False(Menus.unlockAllButton.activeSelf || Menus.rewardedAdsButton.activeSelf || Menus.LevelUnlockAllDialogue.activeSelf);
        Assert.True(Obj("LevelPanel").activeSelf);
        Assert.False(Menus.level[9].transform.GetChild(0).gameObject.activeSelf);
        Assert.DoesNotContain("Exception", Out);
    }

    [Fact]
    public void LockedLevelIsIgnored()
    {
        Start();
        // Level 2 is still locked, so the press does nothing and the current level stays unset.
        Do("Menus playButton", "Menus PlayLevel 2");
        Assert.False(Menus.WeaponSelection.activeSelf);
        Assert.Equal(0, Pref(MyGameConstants.currentLevelPref));
    }

    [Fact]
    public void RewardedVideoUnlocksOneMoreLevel()
    {
        Start();
        // With a video loaded after consent, one video raises the unlocked level from its unset
        // value to 2.
        Do("Consent ConsentAccepted", "Menus playButton", "Menus showRewardedAd");
        Assert.Equal(2, Pref(MyGameConstants.unlockedLevelPref));
        Assert.False(Menus.level[1].transform.GetChild(0).gameObject.activeSelf);
        // At 10 unlocked, two more videos leave it at 10, the number of levels.
        Do("pref " + MyGameConstants.unlockedLevelPref + " 10", "Menus showRewardedAd", "Menus showRewardedAd");
        Assert.Equal(10, Pref(MyGameConstants.unlockedLevelPref));
    }

    [Fact]
    public void BackShowsTheLevelSelectionAdAfterAMission()
    {
        Mission(1, 1);
        // Home plus 5 seconds clears the loading screen, so the following back press from level
        // selection shows placement 1 and returns to the main menu.
        Do("Gameplay home", "wait 5");
        Do("Menus playButton", "Menus backButton");
        Assert.Contains("[ads] interstitial at placement 1", Out);
        Assert.True(Menus.main_menu_screen.activeSelf);
    }
}

public class StoreRules : GameTest
{
    [Fact]
    public void AffordableAtExactlyTheCost()
    {
        Start();
        // Product 0 is affordable at exactly 500 cash and not at 499, so the check allows cash
        // equal to the cost.
        MyGameConstants.SetCash(500);
        Assert.True(MyStoreHandler.myStoreInstance.buyProduct(0));
        MyGameConstants.SetCash(499);
        Assert.False(MyStoreHandler.myStoreInstance.buyProduct(0));
    }

    [Fact]
    public void OneStoreAcrossScenes()
    {
        Start();
        var store = MyStoreHandler.myStoreInstance;
        // Loading scenes keeps the first store instance, and only one MyStore object is ever
        // loaded.
        Do("load 1", "load 2", "load 1");
        Assert.Same(store, MyStoreHandler.myStoreInstance);
        Assert.Single(Engine.Loaded(), g => g.name == "MyStore");
    }
}

public class MissionRules : GameTest
{
    [Fact]
    public void StartingWeaponFallsBackToTheNextOwnedOne()
    {
        // Weapon 5 is equipped but not owned; weapon 4 and the first-run weapon 2 are owned, and
        // 4, the nearest below 5, is chosen.
        PlayerPrefs.SetInt(MyGameConstants.equippedWeapon, 5);
        PlayerPrefs.SetInt(MyGameConstants.weaponsPref + 4, 1);
        Mission(1, 1);
        Assert.Equal(4, Find<PlayerWeapons>("Weapons").firstWeapon);
    }

    [Fact]
    public void StartingWeaponFallsBackToTheKnife()
    {
        Start();
        // With weapon 2 removed after Start, nothing else is owned and the player falls back to
        // weapon 1; 0.1 seconds is enough to set up the weapons.
        PlayerPrefs.DeleteKey(MyGameConstants.weaponsPref + 2);
        Do("pref " + MyGameConstants.currentLevelPref + " 1", "load 2", "wait 0.1");
        Assert.Equal(1, Find<PlayerWeapons>("Weapons").firstWeapon);
    }

    [Fact]
    public void LevelGrantsAddSniperAndGrenadesWithTheSavedCount()
    {
        PlayerPrefs.SetInt(MyGameConstants.gernadesQuantity, 5);
        PlayerPrefs.SetInt(MyGameConstants.equippedWeapon, 5);
        // Level 7 starts with weapon 7 even though the unowned weapon 5 is equipped.
        Mission(7, 7);
        Assert.Equal(7, Find<PlayerWeapons>("Weapons").firstWeapon);
        // Level 3 gives grenades with the 5 saved in prefs, and no sniper.
        Do("pref " + MyGameConstants.currentLevelPref + " 3", "load 2", "wait 0.1");
        var grenades = Find<WeaponBehavior>("Grenades");
        Assert.True(grenades.haveWeapon);
        Assert.Equal(5, grenades.ammo);
        Assert.False(Find<WeaponBehavior>("Sniper").haveWeapon);
    }

    [Fact]
    public void WeaponCycleButtonOnlyWhereTheLevelGivesIt()
    {
        // Level 2 shows the weapon cycle button and level 1 hides it.
        Mission(2, 2);
        Assert.True(Play.WeaponCycleBtn.activeSelf);
        Do("pref " + MyGameConstants.currentLevelPref + " 1", "load 2", "wait 0.1");
        Assert.False(Play.WeaponCycleBtn.activeSelf);
    }

    [Fact]
    public void ReplayingALowerLevelUnlocksNothingAndPaysByLevel()
    {
        // Replaying level 5 with 6 unlocked keeps the unlocked level at 6 and still pays 1400 for
        // level 5.
        Mission(5, 6);
        Do("Gameplay AllEnemiesKilled", "wait 2");
        Assert.Equal(6, Pref(MyGameConstants.unlockedLevelPref));
        Assert.Equal(10 + 1400, MyGameConstants.getCash());
    }

    [Fact]
    public void ClearingTheLastLevelKeepsLevelSelectionWorking()
    {
        // Clearing level 10 stores 11, and level selection must still open with that value without
        // an exception.
        Mission(10, 10);
        Do("Gameplay AllEnemiesKilled", "wait 2", "Gameplay next_button_pressed", "wait 0.1");
        Assert.Equal(11, Pref(MyGameConstants.unlockedLevelPref));
        Assert.True(Menus.level_selection.activeSelf);
        Assert.DoesNotContain("Exception", Out);
    }

    [Fact]
    public void RateDialogShowsOnceOnLevelThree()
    {
        // On level 3 the rate dialog shows in place of the completion dialog. Rating opens the
        // store page, and "not now" shows the completion dialog with its animator stopped; a
        // replay later skips the rate dialog.
        Mission(3, 3);
        Do("Gameplay AllEnemiesKilled", "wait 2");
        Assert.True(Play.rate_us_dialoug.activeSelf);
        Assert.False(Play.level_complete.activeSelf);
        Do("Gameplay rateUSButton", "Gameplay not_now_rate");
        Assert.Contains("[device] open market://details?id=com.pelderix.example", Out);
        Assert.True(Play.level_complete.activeSelf);
        Assert.False(Play.level_complete.transform.GetChild(1).GetComponent<Animator>().enabled);
        Do("load 2", "wait 2.1", "Gameplay level_complete_test true", "wait 0.1");
        Assert.False(Play.rate_us_dialoug.activeSelf);
        Assert.True(Play.level_complete.activeSelf);
    }

    [Fact]
    public void OnlyTheFirstEndEventCounts()
    {
        Mission(1, 1);
        // Death arrives first, so the kill-all event after it is ignored: the fail dialog shows,
        // the player's camera rig goes off, level 1 stays the highest unlocked and the device
        // vibrates.
        Do("Gameplay PlayerDied", "Gameplay AllEnemiesKilled", "wait 2.1");
        Assert.True(Play.level_fail.activeSelf);
        Assert.False(Play.level_complete.activeSelf);
        Assert.False(Find<LevelModel>("Level1").MainFPS.activeSelf);
        Assert.Equal(1, Pref(MyGameConstants.unlockedLevelPref));
        Assert.Contains("[device] vibrate", Out);
        Do("wait 1");
        // One second after failing, time has slowed to nearly zero.
        Assert.True(Time.timeScale < 0.001f);
    }
}

public class StartRules : GameTest
{
    [Fact]
    public void StartRefusesPurchaseReportsAndGoesOnAfterATypo()
    {
        Start();
        // The command driver refuses to report a purchase, set RemoveAds directly or call the ad
        // SDK. A bad number ("x") only prints a FormatException, and the next command still runs
        // and returns true.
        Do("Menus PurchaseSuccessful com.pelderix.example.removeads", "pref RemoveAds 1", "ConsoliAds hideAllAds", "Menus PlayLevel x");
        Assert.Equal(0, Pref("RemoveAds"));
        Assert.False(ConsoliAds.Instance.isHideAd());
        Assert.Contains("FormatException", Out);
        Assert.True(Program.Run("Menus cash"));
        Assert.Contains("cash = 10", Out);
    }
}
