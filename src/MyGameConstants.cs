/*
 * Holds the PlayerPrefs key names shared by the scripts, plus the coin balance helpers. getCash
 * seeds a starting balance of 10 the first time, marked by the defaultCash flag, then reads
 * cashPref. SetCash and AddCash write cashPref, and the static cash field keeps the last value
 * getCash returned.
 */
using UnityEngine;

public class MyGameConstants
{
    /// <summary>
    /// Used as a prefix with an index appended, so weaponsPref + 2 gives the key "Weapons2".
    /// </summary>
    public static string weaponsPref = "Weapons";
    public static string currentLevelPref = "SelectedLevelPrefs";
    /// <summary>
    /// Stores a count of opened levels, not an index. The default readers use is 1.
    /// </summary>
    public static string unlockedLevelPref = "UnlockedLevelsPrefs";
    public static string fxVolume = "savedVolume";
    public static string musicVolume = "savedMusicVolume";
    public static string healthFactor = "HealthmultiplyFactor";
    public static string gernadesQuantity = "GernadesGiven";
    public static string cashPref = "cashEarned";
    public static string defaultCash = "DefaultCash";
    public static string equippedWeapon = "equippedWeapon";
    public static string textureNo = "textureNo";
    public static string textureEquipped = "textureEquipped";
    /// <summary>
    /// Counts menu enables for the unlock-everything offer.
    /// </summary>
    public static string OfferTimer = "OfferTimer";

    /// <summary>
    /// Updated only by getCash. SetCash and AddCash leave it unchanged.
    /// </summary>
    public static int cash;
    public static int getCash()
    {
        // A flag of 1 means the starting balance was already given, so the stored balance is
        // returned.
        if (PlayerPrefs.GetInt(defaultCash, 0) == 1)
        {
            cash = PlayerPrefs.GetInt(cashPref);
            return cash;
        }
        else
        {
            //## default money amount...
            PlayerPrefs.SetInt(defaultCash, 1);
            // First call on a new install: the flag is set, and 10 coins are stored and returned.
            cash = 10;
            PlayerPrefs.SetInt(cashPref, cash);
            return cash;
        }

    }
    public static void SetCash(int cashParam)
    {
        PlayerPrefs.SetInt(cashPref, cashParam);
    }

    public static void AddCash(int cashParam)
    {
        // Goes through getCash, so on a new install AddCash(5) seeds 10 first and stores 15.
        PlayerPrefs.SetInt(cashPref, getCash() + cashParam);
    }
}
