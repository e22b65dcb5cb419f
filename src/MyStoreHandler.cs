/*
 * Coin store kept alive across scenes as a singleton. It grants videoReward coins for rewarded ads
 * only while inMyStoreRewardedAds is set by initStore and not yet cleared by disableStore. It
 * answers affordability checks from costOfProduct without spending coins, and applies purchases by
 * SKU index 0 to 6. The balance is read and written through MyGameConstants. Level unlock
 * purchases write unlockedLevelPref and refresh the buttons through Menus_Script_Handler.msh, so a
 * menu must have woken first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//###################### In App Purchase Addded ######################
public class MyStoreHandler : MonoBehaviour, IGSSInAppPurchases
{
    [Header("######### Rewards per Level #########")]
    //#################### Define 10 tasks/levels and their respective aword hereBelow #####################
    public int[] totalRewardsPerLevel;
    [Header("######### Cost of Product #########")]
    public int[] costOfProduct;

    [SerializeField]
    [Header("######### Video Ads Rewards and Coins Packs #########")]
    bool inMyStoreRewardedAds;
    public int videoReward;
    /// <summary>
    /// Coin amounts added for SKUS indices 2, 3 and 4.
    /// </summary>
    public int firstPack, secondPack, thirdPack;

    [Header("######### Store Related Buttons #########")]
    public GameObject RemoveAdsButton, unlockAllButton,inAppSheet;

    [Header("######### PELDERIX-INAPPS Script Reference #########")]
    //######### Singleton ############3
    public static MyStoreHandler myStoreInstance;

    void Awake()
    {
        if (myStoreInstance == null)
        {  //### Singletn unity3d.Com wiki
            // The first instance is kept. Later copies destroy their own GameObject, so the
            // store's state lives on the first one.
            myStoreInstance = this;
        }
        else
        {
            if (myStoreInstance != this)
            {
                Destroy(this.gameObject);
            }
        }
        DontDestroyOnLoad(this.gameObject);
    }

    void OnEnable()
    {
        // The menu listens to the same event, so one ad inside the store can add coins and unlock
        // a level together.
        ConsoliAds.onRewardedVideoAdShownEvent += rewardedAdCompleted;
    }

    void OnDisable()
    {
        ConsoliAds.onRewardedVideoAdShownEvent -= rewardedAdCompleted;
    }
    
    void Start()
    {
        // GetInt with no default returns 0 when unset, so the button shows until ads are removed.
        if (PlayerPrefs.GetInt("RemoveAds") == 1)
        {
            RemoveAdsButton.SetActive(false);
        }
        else
        {
            RemoveAdsButton.SetActive(true);
        }
    }

    public void initStore()
    {
        inMyStoreRewardedAds = true;
    }
    /// <summary>
    ///     Returns Total Coins aquired by the player: the game's cash, MyGameConstants.getCash
    /// </summary>
    /// <returns></returns>
    public int getTotalCoins()
    {
        return MyGameConstants.getCash();
    }
    /// <summary>
    ///     Disables Rewared Ads... Dont wana see those ads when we are not in store... just to save user experiences.
    /// </summary>
    public void disableStore()
    {
        inMyStoreRewardedAds = false;
    }

    public void setTotalCoins(int coins)
    {
        MyGameConstants.SetCash(coins);
    }
    //############ Assign Coins  ##########

    public int assignCoinsPerLevel(int levelNumber)
    {
        // No range check: a levelNumber outside totalRewardsPerLevel throws.
        return totalRewardsPerLevel[levelNumber];
    }

    /// <summary>
    ///     Product Operations
    ///     Check for Buying Product return bool
    /// </summary>
    /// <param name="productNumber"></param>    
    /// <returns></returns>

    bool returnCheckTotalCoinsForProduct(int productNumber)
    {
        // Compares only and spends nothing. For example, a cost of 50 with 40 coins returns false.
        if (getTotalCoins() >= costOfProduct[productNumber])
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    ///     Returns if total Coins are sufficient to buy Item.
    /// </summary>
    /// <param name="productNumber"></param>
    public bool buyProduct(int productNumber)
    {
        // Returns the same answer as the check. Callers must lower the balance themselves with
        // setTotalCoins.
        if (returnCheckTotalCoinsForProduct(productNumber))     //### returns if the total coins is >= cost
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public int returnCostOfProduct(int productNumber)
    {
        return costOfProduct[productNumber];
    }


    //################### Ads and Store Related Functions ######################

    /// <summary>
    /// Rewarded Ad Handling Section
    /// </summary>
    public void showRewardedAd()
    {
            ConsoliPELDERIXUtills.showRewardedVideo();
    }

    void rewardedAdCompleted()
    {
        // Rewards only while the store flag is set.
        if(inMyStoreRewardedAds)
        {
            CustomAnalytics.logDesignEvent("Rewarded video ad completed now giving reward of " + videoReward + " Coins");
            // Adds to the balance through the singleton, for example 40 coins plus a videoReward
            // of 20 stores 60.
            myStoreInstance.setTotalCoins(myStoreInstance.getTotalCoins() + videoReward);
        }
    }

    //########################## In App Purchase Methods Stuff ################################

    public void buyInApp(int skuIndex)
    {
        // skuIndex is positional: 2 to 4 are coin packs, 5 unlocks the cars, 6 unlocks
        // everything.
        handlerIAPItem(PELDERIXInAppPurchases.instance.SKUS[skuIndex].ID);
    }

    public void handlerIAPItem(string id)
    {
        // The store receives the result of this purchase.
        PELDERIXInAppPurchases.PurchaseItem(id, this);
    }

    // This function is called when a purchase is successful
    public void PurchaseSuccessful(string Id)
    {
        // Each SKU has its own if block, so one ID is checked against all seven indices.
        if (Id.Equals(PELDERIXInAppPurchases.instance.SKUS[0].ID))   //### Remove Ads
        {
            CustomAnalytics.logDesignEvent("In Apps Purchased Successfully Remove Ads");
            ConsoliPELDERIXUtills.removeAds();
            RemoveAdsButton.SetActive(false);
        }
        if (Id.Equals(PELDERIXInAppPurchases.instance.SKUS[1].ID))
        {
            CustomAnalytics.logDesignEvent("In Apps Purchased Successfully Unlock All Levels");
            // Sets the level count straight to 10 and then refreshes the menu's overlays.
            PlayerPrefs.SetInt(MyGameConstants.unlockedLevelPref, 10);
            //###### Update Indicicator
            Menus_Script_Handler.msh.levelCheck();
        }
        if (Id.Equals(PELDERIXInAppPurchases.instance.SKUS[2].ID))
        {
            CustomAnalytics.logDesignEvent("In Apps Purchased Successfully Pack of "+ firstPack +" Coins");
            myStoreInstance.setTotalCoins(myStoreInstance.getTotalCoins() + firstPack);
        }
        if (Id.Equals(PELDERIXInAppPurchases.instance.SKUS[3].ID))
        {
            CustomAnalytics.logDesignEvent("In Apps Purchased Successfully Pack of  " + secondPack + " Coins");
            myStoreInstance.setTotalCoins(myStoreInstance.getTotalCoins() + secondPack);
        }
        if (Id.Equals(PELDERIXInAppPurchases.instance.SKUS[4].ID))
        {
            CustomAnalytics.logDesignEvent("In Apps Purchased Successfully Pack of  " + thirdPack + " Coins");
            myStoreInstance.setTotalCoins(myStoreInstance.getTotalCoins() + thirdPack);
        }
        if (Id.Equals(PELDERIXInAppPurchases.instance.SKUS[5].ID))
        {
            CustomAnalytics.logDesignEvent("In Apps Purchased Successfully: Unlock All Cars");
            // Writes the keys "Car0" to "Car4" as unlocked.
            for (int i = 0; i < 5; i++)
                PlayerPrefs.SetInt("Car" + i, 1);
        }
        if (Id.Equals(PELDERIXInAppPurchases.instance.SKUS[6].ID))
        {
            CustomAnalytics.logDesignEvent("In Apps Purchased Successfully Unlock Everything");
            // Unlock everything sets the level count to 10, removes ads and hides both buy
            // buttons.
            PlayerPrefs.SetInt(MyGameConstants.unlockedLevelPref, 10);
            //###### Update Indicicator
            Menus_Script_Handler.msh.levelCheck();
            ConsoliPELDERIXUtills.removeAds();
            RemoveAdsButton.SetActive(false);
            unlockAllButton.SetActive(false);
        }
    }

    public void RestoreButtonClick()
    {
        PELDERIXInAppPurchases.restorePurchases(this);
    }

    // This function is called when a purchase is cancelled or failed
    public void PurchaseFailed(string Id)
    {
        if (PELDERIXInAppPurchases.instance.SKUS[0].ID.Equals(Id))
        {
            Debug.Log("######################## Remove Ads InApp Canceled ###########################");
        }
        if (PELDERIXInAppPurchases.instance.SKUS[1].ID.Equals(Id))
        {
            Debug.Log("######################## Unlock All(Levels) InApp Canceled ###########################");
        }
        if (PELDERIXInAppPurchases.instance.SKUS[2].ID.Equals(Id))
        {
            Debug.Log("######################## Unlock All(Levels) InApp Canceled ###########################");
        }
        if (PELDERIXInAppPurchases.instance.SKUS[3].ID.Equals(Id))
        {
            Debug.Log("######################## Unlock All(Levels) InApp Canceled ###########################");
        }
        if (PELDERIXInAppPurchases.instance.SKUS[4].ID.Equals(Id))
        {
            Debug.Log("######################## Unlock All(Levels) InApp Canceled ###########################");
        }
        if (PELDERIXInAppPurchases.instance.SKUS[5].ID.Equals(Id))
        {
            Debug.Log("######################## Unlock All(Levels) InApp Canceled ###########################");
        }
        if (PELDERIXInAppPurchases.instance.SKUS[6].ID.Equals(Id))
        {
            Debug.Log("######################## Unlock All(Levels) InApp Canceled ###########################");
        }
        // Closes the in-app sheet for any failed ID, including one that matches no SKU.
        inAppSheet.SetActive(false);
    }
}
