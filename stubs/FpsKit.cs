// Stand-in for the FPS kit's components that the game's scripts touch: their state only, no shooting,
// movement or enemy behaviour.
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
    public GameObject weaponObj;
}

public class PlayerWeapons : MonoBehaviour
{
    public int maxWeapons;
    public GameObject[] weaponOrder;
    public int firstWeapon;
}

public class WeaponBehavior : MonoBehaviour
{
    public bool haveWeapon;
    public int ammo;
}

public class AI : MonoBehaviour
{
    public bool spawned;
}
