// The three scenes, built in code as Unity would load them: every inspector field the scripts read
// is wired, the child orders they index are kept, and art and clips are blank named placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

static class Scenes
{
    /// <summary>
    /// Any other index builds nothing. Engine.Frame still kills every root not marked persistent
    /// before calling this, so loading index 3 leaves only the persistent objects, such as the ad
    /// SDK's object once its Awake has run.
    /// </summary>
    public static void Build(int index)
    {
        if (index == 0) Splash();
        else if (index == 1) Menu();
        else if (index == 2) Gameplay();
    }

    /// <summary>
    /// Each new object first lands in Engine.roots, and SetParent moves it under the parent.
    /// Parenting comes before SetActive so that activeInHierarchy, which SetActive compares before
    /// and after, already counts the parent.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// The component takes the object's name. While a scene is being built, no Awake or OnEnable
    /// runs; Engine wakes the new roots only after Build returns.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() =>
        Obj(name, parent, active).AddComponent<T>();

    static Text Label(string name, GameObject parent) => Add<Text>(name, parent);

    /// <summary>
    /// A bare asset with only its name set. It belongs to no GameObject, so it never appears in
    /// Engine.Loaded or in a show listing.
    /// </summary>
    static T Blank<T>(string name) where T : Object, new() => new T { name = name };

    /// <summary>A dialog whose text the scripts find at child 1, child 0.</summary>
    static GameObject Dialog(string name, GameObject parent)
    {
        // The dialog starts inactive, so its Text stays asleep until it is shown. Title only fills
        // child slot 0 and carries no component.
        var dialog = Obj(name, parent, false);
        Obj("Title", dialog);
        Label("Text", Obj("Body", dialog));
        return dialog;
    }

    static void Splash()
    {
        Add<SplashVideo>("Splash").pelderixSplash = true;

        // ConsoliAds.Awake runs when the splash roots are woken; it marks this object persistent
        // and makes it Instance. A later build of scene 0 adds a second one, which Awake destroys
        // before that frame ends.
        var ads = Add<ConsoliAds>("ConsoliAds");
        // This is read when the scene is built, so it follows the --id argument that Program.Start
        // applies before loading scene 0.
        ads.rateUsURL = "market://details?id=" + Application.identifier;
        ads.supportEmail = "support@studio.example";
        ads.moreFunURL = "https://studio.example/more-apps";

        // Children 0 music, 1 spare, 2 clicks, 3 level end, 4 effects; then the two sliders.
        var sound = Obj("SoundManager");
        // Transform.SetParent appends, so the loop order fixes the child indices named above.
        foreach (var source in new[] { "Music", "Spare", "Clicks", "LevelEnd", "Effects" }) Add<AudioSource>(source, sound);
        sound.AddComponent<AudioListener>();
        var manager = sound.AddComponent<SoundManager_Script>();
        // These are created after the five sources, so EffectsVolume is child 5 and MusicVolume
        // child 6.
        manager.volumeSilder = Add<Slider>("EffectsVolume", sound);
        manager.musicSilder = Add<Slider>("MusicVolume", sound);
        manager.mmSound = Blank<AudioClip>("menu music");
        manager.gpSound = Blank<AudioClip>("gameplay music");
        manager.buttonClick = Blank<AudioClip>("button click");
        manager.enemyDeath = Blank<AudioClip>("enemy death");
        manager.levelFail = Blank<AudioClip>("level failed");
        manager.levelComplete = Blank<AudioClip>("level complete");

        // In the order MyStoreHandler names them; 2 to 4 are coin packs.
        var skus = new[] { "removeads", "unlockalllevels", "coins1", "coins2", "coins3", "unlockallcars", "unlockeverything" };
        // Product IDs take a fixed prefix, not Application.identifier. Index 3 gives
        // com.pelderix.example.coins2 as Consumable, and index 5 gives
        // com.pelderix.example.unlockallcars as NonConsumable.
        Add<PELDERIXInAppPurchases>("InAppPurchases").SKUS = skus.Select((sku, i) => new SKU
        {
            ID = "com.pelderix.example." + sku,
            productType = i >= 2 && i <= 4 ? ProductType.Consumable : ProductType.NonConsumable,
        }).ToList();
    }

    static void Menu()
    {
        var canvas = Obj("Canvas");
        // Menus is a root of its own, beside the canvas rather than under it, and it is active, so
        // it is woken with the scene.
        var menus = Add<Menus_Script_Handler>("Menus");
        menus.loadingScreenObject = Obj("Loading", canvas, false);
        var main = menus.main_menu_screen = Obj("MainMenu", canvas);
        menus.PlayButton = Obj("PlayButton", main);
        menus.RemoveAdsButton = Obj("RemoveAdsButton", main);
        menus.restore = Obj("RestoreButton", main);
        menus.aboutUsButton = Obj("AboutUsButton", main);
        menus.privacyButton = Add<Image>("PrivacyButton", main).gameObject;
        menus.cashText = Label("Cash", main);

        // Each level button has its two lock overlays at children 0 and 1, under a grid under a panel.
        menus.level_selection = Obj("LevelSelection", canvas, false);
        var grid = Obj("LevelGrid", Obj("LevelPanel", menus.level_selection));
        // Names run Level1 to Level10 while array indices run 0 to 9, so level[0] is Level1.
        menus.level = Enumerable.Range(1, 10).Select(i =>
        {
            var button = Obj("Level" + i, grid);
            Obj("Lock", button);
            Obj("LockShade", button);
            return button;
        }).ToArray();
        menus.unlockAllButton = Obj("UnlockAllButton", menus.level_selection);
        menus.rewardedAdsButton = Obj("RewardedAdButton", menus.level_selection);

        menus.LevelUnlockAllDialogue = Obj("UnlockAllDialog", canvas, false);
        menus.UnlockEverythingDialogue = Obj("OfferDialog", canvas, false);
        // Inactive, so its behaviours get no Awake until it is shown. areAllWeaponsUnlocked only
        // reads PlayerPrefs, so it gives the same answer either way.
        menus.WeaponSelection = Add<WeaponSelectionScript>("WeaponSelection", canvas, false).gameObject;
        menus.StoreDialogue = Obj("StoreDialog", canvas, false);

        menus.aboutUs_Dialoug = Obj("AboutUsDialog", canvas, false);
        menus.aboutUs_text = "A studio of three making small shooters.";
        menus.aboutUs_Text_UI = Label("AboutText", menus.aboutUs_Dialoug);
        menus.aboutUsDialoug_InteractiveButtons = new[] { "RateUs", "MoreApps", "Facebook", "YouTube", "Twitter", "GooglePlus" }
            .Select(name => Obj(name + "Button", menus.aboutUs_Dialoug)).ToArray();
        menus.showSocialMediaButtons = false;
        menus.fb_Link = "https://facebook.example/studio";
        menus.youTube_Link = "https://youtube.example/studio";
        menus.gPlus_Link = "https://plus.example/studio";
        menus.twitterLink = "https://twitter.example/studio";

        menus.settings_Dialoug = Obj("SettingsDialog", canvas, false);
        menus.lowButton = Add<Image>("LowQuality", menus.settings_Dialoug);
        menus.mediumButton = Add<Image>("MediumQuality", menus.settings_Dialoug);
        menus.highButton = Add<Image>("HighQuality", menus.settings_Dialoug);
        menus.lowButton_ON = Blank<Sprite>("low on");
        menus.lowButton_OFF = Blank<Sprite>("low off");
        menus.mediumButton_ON = Blank<Sprite>("medium on");
        menus.mediumButton_OFF = Blank<Sprite>("medium off");
        menus.highButton_ON = Blank<Sprite>("high on");
        menus.highButton_OFF = Blank<Sprite>("high off");

        var consent = Add<Consent>("Consent", canvas);
        consent.Heading = Label("Heading", consent.gameObject);
        consent.mText = Label("PolicyText", consent.gameObject);
        consent.AcceptButton = Obj("AcceptButton", consent.gameObject, false);
        consent.DeclineButton = Obj("DeclineButton", consent.gameObject, false);
        consent.PrivacyPolicyButton = Obj("PrivacyPolicyButton", consent.gameObject, false);

        // The coin store outlives the scene, so the buttons it drives are its own children.
        var store = Add<MyStoreHandler>("MyStore");
        // Rewards run 100, 200, up to 1000: index 0 holds level 1's 100 and index 9 holds level
        // 10's 1000.
        store.totalRewardsPerLevel = Enumerable.Range(1, 10).Select(i => i * 100).ToArray();
        store.costOfProduct = new[] { 500, 1000, 1500, 2000, 2500, 3000 };
        store.videoReward = 100;
        store.firstPack = 1000;
        store.secondPack = 5000;
        store.thirdPack = 10000;
        // As children rather than roots, these share the store root's fate: DontDestroyOnLoad
        // marks the root, and Engine.Frame kills only non-persistent roots.
        store.RemoveAdsButton = Obj("StoreRemoveAdsButton", store.gameObject);
        store.unlockAllButton = Obj("StoreUnlockAllButton", store.gameObject);
        store.inAppSheet = Obj("InAppSheet", store.gameObject);

        var example = Add<exampleScript>("Example");
        example.facebookNativeAdPanel = Obj("NativeAdPanel", example.gameObject, false);
    }

    static void Gameplay()
    {
        var ui = Obj("GameplayUI");
        var play = Add<Gameplay_Script_Handler>("Gameplay");
        play.objective_dailoug = Dialog("ObjectiveDialog", ui);
        play.secObjective_dailoug = Dialog("SecondaryObjectiveDialog", ui);
        // Ten objectives, from index 0 for Level 1 to index 9 for Level 10; secObjective holds
        // two.
        play.objectiveText = Enumerable.Range(1, 10).Select(i => "Level " + i + ": clear the area of enemy soldiers.").ToArray();
        play.secObjective = new[] { "Find the radio operator.", "Destroy the ammunition depot." };
        play.gp_1 = Obj("Controls", ui);
        play.gp_2 = Obj("FireButton", ui);
        play.gp_3 = Obj("PauseButton", ui);
        play.loadingScreenObject = Obj("Loading", ui, false);
        play.pause_dailoug = Obj("PauseDialog", ui, false);
        play.level_fail = Obj("FailDialog", ui, false);
        play.level_complete = Obj("CompleteDialog", ui, false);
        // Title, Stars and Cash take children 0, 1 and 2 of the complete dialog, in this order.
        Obj("Title", play.level_complete);
        Add<Animator>("Stars", play.level_complete);
        play.CompleteDialogueCashText = Label("Cash", play.level_complete);
        play.rate_us_dialoug = Obj("RateDialog", ui, false);
        play.TargetsKilled = Label("TargetsKilled", ui);
        play.WeaponCycleBtn = Obj("WeaponCycleButton", ui, false);

        // The FPS rig: slot 0 none, 1 knife (owned), 2 Lugar to 7 Sniper with their skins, 8 grenades.
        var rig = Obj("MainFPS", null, false);
        var player = Add<FPSPlayer>("Player", rig);
        var weapons = Add<PlayerWeapons>("Weapons", rig);
        player.weaponObj = weapons.gameObject;
        weapons.maxWeapons = 9;
        var slots = new[] { "None", "Knife", "Lugar", "Rifle", "TgunA1", "SMG40", "MG42", "Sniper", "Grenades" };
        weapons.weaponOrder = slots.Select((name, i) =>
        {
            var weapon = Add<WeaponBehavior>(name, weapons.gameObject);
            weapon.haveWeapon = i == 1;
            if (i >= 2 && i <= 7)
            {
                var skins = weapon.gameObject.AddComponent<GunsTextureHandler>();
                // Subtracting 2 maps slot 2 (Lugar) to Gun value 0 and slot 7 (Sniper) to value 5.
                skins._gun = (GunsTextureHandler.Gun)(i - 2);
                skins._currentMaterial = Blank<Material>(name);
                // The chained assignment gives all six fields one shared array of three textures,
                // skins 0 to 2, named after this weapon.
                skins._pistolTextures = skins._rifleTextures = skins._thompsonTextures = skins._SMG42Textures = skins._MG42Textures =
                    skins._SniperTextures = Enumerable.Range(0, 3).Select(s => Blank<Texture>(name + " skin " + s)).ToArray();
            }
            return weapon.gameObject;
        }).ToArray();

        play.totalLevels_Parent = Obj("Levels");
        for (int i = 1; i <= 10; i++)
        {
            var level = Add<LevelModel>("Level" + i, play.totalLevels_Parent, false);
            level.playerPos = Obj("PlayerStart", level.gameObject);
            // Level i starts at x = i * 100, so Level1 is at 100 and Level10 at 1000.
            level.playerPos.transform.position = new Vector3(i * 100, 0, 0);
            level.player = player;
            level.MainFPS = rig;
            level.Environment = Obj("Environment", level.gameObject, false);
            level.Enemies = Obj("Enemies", level.gameObject, false);
            // 2 + i % 3 gives 3, 4 and 2 enemies for levels 1, 2 and 3 and then repeats, so
            // Level10 gets 3; the loop adds exactly that many AI objects.
            level.TotalNoEnemies = 2 + i % 3;
            for (int e = 1; e <= level.TotalNoEnemies; e++) Add<AI>("Enemy" + e, level.Enemies);
            // Each flag is true on one level only: weapon cycle on 2, grenades on 3, machine gun
            // on 5 and sniper on 7.
            level.GiveWeaponCycle = i == 2;
            level.haveGernade = i == 3;
            level.haveMachiingun = i == 5;
            level.isSniperlevel = i == 7;
            // These match slot positions in weaponOrder: 8 is Grenades, 6 is MG42 and 7 is Sniper.
            level.GernadesIndex = 8;
            level.MGIndex = 6;
            level.SniperIndex = 7;
        }

        var minimap = Obj("Minimap");
        // This is added while Minimap has no parent or children, so the RectTransform that
        // replaces its Transform loses no links.
        minimap.AddComponent<RectTransform>();
        minimap.AddComponent<MarkerGroup>();
    }
}
