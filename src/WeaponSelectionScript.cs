using UnityEngine;

/// <summary>
/// Weapon selection screen; the menu asks it whether every gun is owned.
/// </summary>
public class WeaponSelectionScript : MonoBehaviour
{
    public bool areAllWeaponsUnlocked()
    {
        // Gun slots 2 (Lugar) to 7 (Sniper), marked 1 under weaponsPref + slot as LevelModel reads them.
        for (int i = 2; i <= 7; i++)
        {
            if (PlayerPrefs.GetInt(MyGameConstants.weaponsPref + i, 0) != 1)
            {
                return false;
            }
        }
        return true;
    }
}
