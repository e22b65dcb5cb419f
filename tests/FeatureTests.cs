/*
 * Runs each game feature end to end, one fact per feature, on a fresh run, because GameTest resets
 * the game's statics and redirects the console before every test. A test calls Start as the user
 * would launch the app, then feeds Do command lines. Those lines call a method on a named object
 * ("Menus playButton"), advance game time ("wait 2"), press a key, load a scene by build index or
 * set a PlayerPrefs value. Assertions then read the captured console through Out, saved values
 * through Pref, and loaded objects by name through Obj and Find. Mission jumps straight to a
 * confirmed level objective for the gameplay checks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One short test for each thing the game does, driven as the user drives the start.</summary>
public class FeatureTests : GameTest
{
    [Fact]
    public void SplashPlaysTheMovieThenLoadsTheMenu()
    {
        // Start alone runs the splash through to its scene load, so build index 1 is already
        // active without any wait.
        Start();
        Assert.Contains("[device] play movie PELDERIX.mp4", Out);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void ConsentShowsThePolicyAndAcceptStartsAdsAndAnalytics()
    {
        Start();
        var consent = Find<Consent>("Consent");
        Assert.Equal("Consent Required!", consent.Heading.text);
        Assert.StartsWith("This app tracks", consent.mText.text);
        Assert.True(consent.AcceptButton.activeSelf && consent.DeclineButton.activeSelf && consent.PrivacyPolicyButton.activeSelf);
        Do("Consent PrivacyPolicy", "Consent ConsentAccepted");
        Assert.Contains("[device] open https://publisher-a.example/privacy", Out);
        Assert.Equal(1, Pref("ConsentValue"));
        Assert.False(consent.gameObject.activeSelf);
        // The two lines must appear back to back, so the rewarded video is requested right after
        // the ad network starts.
        Assert.Contains("[ads] initialized, user consent True\n[ads] rewarded video loaded", Out);
        Assert.Contains("[analytics] initialized", Out);
    }

    [Fact]
    public void AdHelpersShowExitAdBannerAndRateLink()
    {
        Start();
        Do("Example showExitAd", "Example showBanner", "Example hideBanner", "Example rateApp");
        Assert.Contains("Utills.showExitDialog()", Out);
        // The exit ad uses placement 4, the same placement the menu's Escape key shows further
        // below.
        Assert.Contains("[ads] interstitial at placement 4", Out);
        Assert.Contains("[ads] banner at placement 5", Out);
        Assert.Contains("[ads] banner hidden", Out);
        Assert.Contains("[device] open market://details?id=com.pelderix.example", Out);
    }

    [Fact]
    public void PurchaseReportsFailureAndPaidSuccessToTheCaller()
    {
        Start();
        Do("Example purchaseIAppItem");
        Assert.Contains("Purchase Cancelled with SKU::com.pelderix.example.removeads", Out);
        // The first purchase call is answered unpaid, so only the cancel line is printed; Pay(0)
        // then processes SKU index 0 as paid, and the success line carries the same SKU.
        Pay(0);
        Assert.Contains("Purchase Success with SKU::com.pelderix.example.removeads", Out);
    }

    [Fact]
    public void MainMenuWakesWithAboutTextCashMusicAndLoadingScreen()
    {
        Start();
        Assert.Equal("A studio of three making small shooters.", Menus.aboutUs_Text_UI.text);
        Assert.All(Menus.aboutUsDialoug_InteractiveButtons, b => Assert.False(b.activeSelf));
        Assert.True(Menus.RemoveAdsButton.activeSelf);
        // A first run owns weapon 2 and starts with 10 cash, which every later cash total in these
        // tests builds on.
        Assert.Equal(1, Pref(MyGameConstants.weaponsPref + 2));
        Assert.Equal("10", Menus.cashText.text);
        Assert.True(Menus.UnlockEverythingDialogue.activeSelf);
        var music = Obj("Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("menu music", music.clip.name);
        Assert.True(Menus.loadingScreenObject.activeSelf);
        // The loading screen stays up until 5 seconds of game time have passed.
        Do("wait 5");
        Assert.False(Menus.loadingScreenObject.activeSelf);
        Do("key Escape");
        Assert.Contains("[ads] interstitial at placement 4", Out);
    }

    [Fact]
    public void LevelSelectionOpensAndPlaysAnUnlockedLevel()
    {
        Start();
        Do("Menus playButton");
        Assert.True(Menus.level_selection.activeSelf);
        // Child 0 of a level button shows while that level is locked: level 1 (index 0) is open
        // and level 2 (index 1) is not.
        Assert.False(Menus.level[0].transform.GetChild(0).gameObject.activeSelf);
        Assert.True(Menus.level[1].transform.GetChild(0).gameObject.activeSelf);
        Do("Menus PlayLevel 1");
        // Level buttons are zero-based in the array but the saved current level is one-based, so
        // PlayLevel 1 stores 1.
        Assert.Equal(1, Pref(MyGameConstants.currentLevelPref));
        Assert.True(Menus.WeaponSelection.activeSelf);
        // Escape from weapon selection goes back to the main menu, and level selection closes on
        // the way.
        Do("key Escape");
        Assert.True(Menus.main_menu_screen.activeSelf);
        Assert.False(Menus.level_selection.activeSelf);
    }

    [Fact]
    public void MenuDialogsSettingsAndLinks()
    {
        Start();
        Do("Menus aboutUsDialoug true");
        Assert.True(Menus.aboutUs_Dialoug.activeSelf);
        Do("Menus aboutUsDialoug false", "Menus settingsDialoug true");
        Assert.False(Menus.aboutUs_Dialoug.activeSelf);
        Assert.True(Menus.settings_Dialoug.activeSelf);
        // Quality button 3 maps to engine quality level 5 with antiAliasing 2 and swaps both
        // button sprites; button 1 below maps to level 1 with antiAliasing 0.
        Do("Menus changeQuality_Settings 3");
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.Equal("high on", Menus.highButton.sprite.name);
        Assert.Equal("low off", Menus.lowButton.sprite.name);
        Do("Menus changeQuality_Settings 1");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(0, QualitySettings.antiAliasing);
        Do("Menus visitFacebook", "Menus moreAppsButton", "Menus privacyButton_Click");
        Assert.Contains("[device] open https://facebook.example/studio", Out);
        Assert.Contains("[device] open https://studio.example/more-apps", Out);
        Assert.Contains("[device] open http://studio.example/privacy/", Out);
        Do("Menus StoreOnClick true");
        Assert.True(Menus.StoreDialogue.activeSelf);
        // Cash changed while the store is open shows on the menu only once the store closes, so
        // closing it must refresh the cash text.
        MyGameConstants.SetCash(70);
        Do("Menus StoreOnClick false");
        Assert.Equal("70", Menus.cashText.text);
    }

    [Fact]
    public void MenuRemoveAdsPurchaseHidesTheButton()
    {
        Start();
        Do("Menus RemoveAdsButtonPressed");
        // Pressing the button only starts the purchase; the button stays until the payment
        // arrives.
        Assert.True(Menus.RemoveAdsButton.activeSelf);
        Pay(0);
        Assert.Equal(1, Pref("RemoveAds"));
        Assert.False(Menus.RemoveAdsButton.activeSelf);
    }

    [Fact]
    public void CoinStorePaysRewardedVideosOnlyWhileOpen()
    {
        Start();
        // Accepting consent loads a rewarded video, and watching it in the open store pays 100
        // coins: 10 + 100 = 110.
        Do("Consent ConsentAccepted", "Menus loadStore", "MyStore showRewardedAd");
        Assert.Equal(110, MyGameConstants.getCash());
        // With the store disabled, further videos pay nothing and the cash stays 110.
        Do("MyStore disableStore", "MyStore showRewardedAd", "MyStore showRewardedAd");
        Assert.Equal(110, MyGameConstants.getCash());
    }

    [Fact]
    public void MissionStartsTheSelectedLevel()
    {
        Start();
        // Build index 2 is the gameplay scene; it enables only the saved current level and sets up
        // the player there.
        Do("Menus playButton", "Menus PlayLevel 1", "load 2");
        var level = Find<LevelModel>("Level1");
        Assert.True(level.gameObject.activeSelf);
        Assert.False(Obj("Level2").activeSelf);
        Assert.Equal(100, level.player.transform.position.x);
        // The player starts with weapon 2, the one a first run owns.
        Assert.Equal(2, level.player.weaponObj.GetComponent<PlayerWeapons>().firstWeapon);
        Assert.Equal("gameplay music", Obj("Music").GetComponent<AudioSource>().clip.name);
        Assert.Contains("[ads] banner hidden", Out);
        Assert.True(Play.loadingScreenObject.activeSelf);
        // The objective dialog and the 0 / 3 kill counter appear after 2 seconds of loading.
        Do("wait 2");
        Assert.Equal("0 / 3", Play.TargetsKilled.text);
        Assert.True(Play.objective_dailoug.activeSelf);
        Assert.Equal("Level 1: clear the area of enemy soldiers.", Play.objective_dailoug.GetComponentsInChildren<UnityEngine.UI.Text>()[0].text);
        // Confirming the objective activates the enemies at once, but the gameplay controls gp_1
        // appear only after another 0.5 seconds.
        Do("Gameplay Ok_dailoug_pressed");
        Assert.True(level.Enemies.activeSelf);
        Assert.False(Play.gp_1.activeSelf);
        Do("wait 0.5");
        Assert.True(Play.gp_1.activeSelf);
        Do("Gameplay openSecondaryObjective 1");
        Assert.Equal("Destroy the ammunition depot.", Play.secObjective_dailoug.GetComponentsInChildren<UnityEngine.UI.Text>()[0].text);
        Do("Gameplay Ok_dailoug_pressedSec");
        Assert.False(Play.secObjective_dailoug.activeSelf);
    }

    [Fact]
    public void MissionPausesResumesAndCountsKills()
    {
        // Mission(1, 1) leaves level 1 running with its objective confirmed and the controls
        // already shown.
        Mission(1, 1);
        var ai = Find<LevelModel>("Level1").Enemies.GetComponentsInChildren<AI>();
        // A resume sent right after Escape, before the pause settles, must leave time at full
        // speed.
        Do("key Escape", "Gameplay resume_game_play", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Do("key Escape");
        Assert.True(Play.pause_dailoug.activeSelf);
        Assert.False(Play.gp_2.activeSelf);
        Assert.False(Obj("Music").GetComponent<AudioSource>().isPlaying);
        Assert.All(ai, a => Assert.False(a.enabled));
        Do("wait 0.5");
        // Pausing slows time toward zero rather than setting exactly zero, so the check is below
        // 0.001 after half a second.
        Assert.True(Time.timeScale < 0.001f);
        Assert.Contains("[ads] interstitial at placement 3", Out);
        Do("Gameplay resume_game_play");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Play.gp_2.activeSelf && Obj("Music").GetComponent<AudioSource>().isPlaying);
        // Resuming re-enables every AI, and each one has spawned.
        Assert.All(ai, a => Assert.True(a.enabled && a.spawned));
        Do("Level1 EnemiesKilled");
        Assert.Equal("1 / 3", Play.TargetsKilled.text);
        // Restart resets the kill counter to 0 / 3 after a single short frame.
        Do("Gameplay restart_game_play", "wait 0.02");
        Assert.Equal("0 / 3", Play.TargetsKilled.text);
        Do("Gameplay home");
        // Home returns to build index 1, the menu scene.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void MissionEndsWithRewardUnlockAndReturnToLevelSelection()
    {
        Mission(1, 1);
        // Three kills finish the three targets; the completion dialog waits 2 seconds, so at 1.9
        // seconds it is still hidden and at 2.0 it shows.
        Do("Level1 EnemiesKilled", "Level1 EnemiesKilled", "Level1 EnemiesKilled", "wait 1.9");
        Assert.False(Play.level_complete.activeSelf);
        Do("wait 0.1");
        Assert.True(Play.level_complete.activeSelf);
        Assert.False(Obj("Level1").activeSelf);
        // Clearing level 1 raises the unlocked level to 2.
        Assert.Equal(2, Pref(MyGameConstants.unlockedLevelPref));
        // Cash reads 1010: the starting 10 plus a 1000 reward for level 1.
        Assert.Equal("1010", Play.CompleteDialogueCashText.text);
        Do("wait 1");
        // One second later the completion interstitial at placement 2 has been printed exactly
        // once, not repeated.
        Assert.Single(Out.Split('\n'), l => l == "[ads] interstitial at placement 2");
        Do("Gameplay next_button_pressed", "wait 0.1");
        Assert.True(Menus.level_selection.activeSelf);
        // Back in level selection, level 2's lock marker is gone.
        Assert.False(Menus.level[1].transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void SoundAppliesSavedVolumesAndSlidersSaveThem()
    {
        Start();
        var sound = SoundManager_Script._instance;
        // With no saved values the effects slider starts at 0.8 and the music slider at 0.4, and
        // the music source takes that 0.4.
        Assert.Equal(0.8f, sound.volumeSilder.value);
        Assert.Equal(0.4f, sound.musicSilder.value);
        Assert.Equal(0.4f, Obj("Music").GetComponent<AudioSource>().volume);
        // Each slider is set first and then its handler runs, because the handlers read the slider
        // value to save and apply it.
        Do("EffectsVolume value 0.3", "SoundManager changeVolume", "MusicVolume value 0.6", "SoundManager changeMusic_Vol", "SoundManager PlayFX_Death");
        Assert.Equal(0.3f, PlayerPrefs.GetFloat(MyGameConstants.fxVolume));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat(MyGameConstants.musicVolume));
        var effects = Obj("Effects").GetComponent<AudioSource>();
        Assert.Equal(0.3f, effects.volume);
        Assert.Equal("enemy death", effects.clip.name);
        Assert.Equal(0.6f, Obj("Music").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void CashSeedsTenThenAddsAndSets()
    {
        // No Start here: with PlayerPrefs empty, the first cash read already gives the seed of 10.
        Assert.Equal(10, MyGameConstants.getCash());
        MyGameConstants.AddCash(5);
        Assert.Equal(15, MyGameConstants.getCash());
        MyGameConstants.SetCash(3);
        Assert.Equal(3, MyGameConstants.getCash());
    }

    [Fact]
    public void GunsWearTheirEquippedSkin()
    {
        // Set before Mission, because prefs are emptied only when the test is created, not by
        // Start; the rifle (gun 1) wears skin 2 and the sniper, with nothing saved, skin 0.
        PlayerPrefs.SetInt(MyGameConstants.textureEquipped + 1, 2);
        Mission(1, 1);
        Assert.Equal("Rifle skin 2", Find<GunsTextureHandler>("Rifle")._currentMaterial.mainTexture.name);
        Assert.Equal("Sniper skin 0", Find<GunsTextureHandler>("Sniper")._currentMaterial.mainTexture.name);
    }

    [Fact]
    public void MarkerGroupGivesItsRectTransform()
    {
        Mission(1, 1);
        // MarkerGroupRect is the minimap's own transform, which must be a RectTransform.
        Assert.Same(Obj("Minimap").transform, Find<MarkerGroup>("Minimap").MarkerGroupRect);
        Assert.IsType<RectTransform>(Obj("Minimap").transform);
    }

    [Fact]
    public void ExampleScreenDrivesAdsAnalyticsAndScenes()
    {
        Start();
        // Consent comes first so the rewarded video is loaded when the example screen asks to show
        // it.
        Do("Consent ConsentAccepted", "Example showRewardedVideo", "Example logEvent", "Example showNativeAd", "Example signinSuccess");
        Assert.Contains("Rewarded Video Ad Shown...User shall be reawarded Here.", Out);
        Assert.Contains("[analytics] Start Mode1:Level:1", Out);
        Assert.Contains("[analytics] Fail Level:1", Out);
        Assert.True(Obj("NativeAdPanel").activeSelf);
        Assert.Contains("Google Game Center SIgned in Success Client.", Out);
        Do("Example backToMenu");
        // Going back from the example screen loads build index 0.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }
}
