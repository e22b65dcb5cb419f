/*
 * Sets up one level when its object wakes. Awake places the player at playerPos and turns on the
 * environment. It marks weapons as owned from PlayerPrefs and from what the level grants, picks
 * the starting weapon, then activates MainFPS. Start sets the enemy counter and reports it to
 * Gameplay_Script_Handler.gsh, and EnemiesKilled counts down and tells the handler when none
 * remain.
 */
using UnityEngine;

public class LevelModel : MonoBehaviour {

	/// <summary>
	/// Knife is 0 and Lugar is 1 in this enum, but GunSelection maps Knife to weaponOrder slot 1
	/// and Lugar to slot 2, up to Sniper at slot 7.
	/// </summary>
	public enum Weapons {Knife, Lugar, Rifle, TgunA1, SMG40, MG42, Sniper};

	public GameObject playerPos;
	public FPSPlayer player;
	public GameObject MainFPS;
	public GameObject Environment;
	public GameObject Enemies;
	public Weapons FirstWeapon;
	/// <summary>
	/// Set per level; Start copies it into RemainingNoEnemies.
	/// </summary>
	public int TotalNoEnemies;
	public int RemainingNoEnemies;
	public bool GiveWeaponCycle;

	/// <summary>
	/// When this is true, the weaponOrder slot at SniperIndex is owned for this level whatever the
	/// prefs say. MGIndex and GernadesIndex work the same way for their flags.
	/// </summary>
	public bool isSniperlevel = false;
	public int SniperIndex;

	public bool haveMachiingun = false;
	public int MGIndex;

	public bool haveGernade = false;
	public int GernadesIndex;

	// Use this for initialization
	void Awake () {

		player.transform.position = playerPos.transform.position;
		player.transform.rotation = playerPos.transform.rotation;

		Environment.SetActive(true);

		PlayerWeapons pw = player.weaponObj.GetComponent<PlayerWeapons>();
		// Slot i counts as owned when the pref weaponsPref + i is 1. Any other value leaves
		// haveWeapon as it was.
		for( int i = 0; i < pw.maxWeapons; i++)
		{
			if(PlayerPrefs.GetInt(MyGameConstants.weaponsPref + i,0) == 1)
			{
				pw.weaponOrder[i].GetComponent<WeaponBehavior>().haveWeapon = true;
			}
		}

		if (isSniperlevel) {
			pw.weaponOrder[SniperIndex].GetComponent<WeaponBehavior>().haveWeapon = true;
		}

		if (haveMachiingun) {
			pw.weaponOrder[MGIndex].GetComponent<WeaponBehavior>().haveWeapon = true;
		}

		if (haveGernade) {
			pw.weaponOrder[GernadesIndex].GetComponent<WeaponBehavior>().haveWeapon = true;
			// Grenade ammo comes from the saved quantity, which defaults to 0.
			pw.weaponOrder[GernadesIndex].GetComponent<WeaponBehavior>().ammo = PlayerPrefs.GetInt(MyGameConstants.gernadesQuantity , 0);
		}

		// Saved values 0 to 5 map to Lugar through Sniper. Any other value keeps the FirstWeapon
		// set on the component.
		switch(PlayerPrefs.GetInt(MyGameConstants.equippedWeapon,0)) 
		{
			case 0:
			{
				FirstWeapon = Weapons.Lugar;
				break;
			}
			case 1:
			{
				FirstWeapon = Weapons.Rifle;
				break;
			}
			case 2:
			{
				FirstWeapon = Weapons.TgunA1;
				break;
			}
			case 3:
			{
				FirstWeapon = Weapons.SMG40;
				break;
			}
			case 4:
			{
				FirstWeapon = Weapons.MG42;
				break;
			}
			case 5:
			{
				FirstWeapon = Weapons.Sniper;
				break;
			}
		}
		// This call must come after ownership is marked, because GunSelection checks haveWeapon.
		GunSelection();
		
		// MainFPS is activated last, after firstWeapon has been chosen.
		MainFPS.SetActive(true);
	}

	void Start ()
	{
		RemainingNoEnemies = TotalNoEnemies;
		UpdateTargets();

		if(GiveWeaponCycle)
		{
			// This relies on gsh, which the handler sets at the start of its Awake.
			Gameplay_Script_Handler.gsh.WeaponCycleBtn.SetActive(true);
		}
	}

	public void EnemiesKilled()
	{
		// The handler is told when the count reaches 0 and again on any later call. Its end guard
		// keeps only the first dialog.
		RemainingNoEnemies--;
		UpdateTargets();
		if(RemainingNoEnemies <= 0)
		{
			Gameplay_Script_Handler.gsh.AllEnemiesKilled();
		}
	}

	public void UpdateTargets()
	{
		Gameplay_Script_Handler.gsh.UpdateTotalKills(TotalNoEnemies, RemainingNoEnemies);
	}

	public void GunSelection()
	{
		print("gunSlection" + FirstWeapon);

		// Falls back one weapon at a time until an owned one is found. For example, a saved MG42
		// with slots 6 and 5 not owned but slot 4 owned ends at TgunA1, with firstWeapon 4. Knife
		// ends the chain at slot 1 without an ownership check.
		switch(FirstWeapon)
		{
			case Weapons.Knife:
			{
				player.weaponObj.GetComponent<PlayerWeapons>().firstWeapon = 1;
				break;
			}
			case Weapons.Lugar:
			{
				if(player.weaponObj.GetComponent<PlayerWeapons>().weaponOrder[2].GetComponent<WeaponBehavior>().haveWeapon == true)
				{
					player.weaponObj.GetComponent<PlayerWeapons>().firstWeapon = 2;
				}else{
					FirstWeapon = Weapons.Knife;
					GunSelection();
				}
				break;
			}
			case Weapons.Rifle:
			{
				if(player.weaponObj.GetComponent<PlayerWeapons>().weaponOrder[3].GetComponent<WeaponBehavior>().haveWeapon == true)
				{
					player.weaponObj.GetComponent<PlayerWeapons>().firstWeapon = 3;
				}else{
					FirstWeapon = Weapons.Lugar;
					GunSelection();
				}
				break;
			}
			case Weapons.TgunA1:
			{
				if(player.weaponObj.GetComponent<PlayerWeapons>().weaponOrder[4].GetComponent<WeaponBehavior>().haveWeapon == true)
				{
					player.weaponObj.GetComponent<PlayerWeapons>().firstWeapon = 4;
				}else{
					FirstWeapon = Weapons.Rifle;
					GunSelection();
				}
				break;
			}
			case Weapons.SMG40:
			{
				if(player.weaponObj.GetComponent<PlayerWeapons>().weaponOrder[5].GetComponent<WeaponBehavior>().haveWeapon == true)
				{
					player.weaponObj.GetComponent<PlayerWeapons>().firstWeapon = 5;
				}else{
					FirstWeapon = Weapons.TgunA1;
					GunSelection();
				}
				break;
			}
			case Weapons.MG42:
			{
				if(player.weaponObj.GetComponent<PlayerWeapons>().weaponOrder[6].GetComponent<WeaponBehavior>().haveWeapon == true)
				{
					player.weaponObj.GetComponent<PlayerWeapons>().firstWeapon = 6;
				}else{
					FirstWeapon = Weapons.SMG40;
					GunSelection();
				}
				break;
			}
			case Weapons.Sniper:
			{
				if(player.weaponObj.GetComponent<PlayerWeapons>().weaponOrder[7].GetComponent<WeaponBehavior>().haveWeapon == true)
				{
					player.weaponObj.GetComponent<PlayerWeapons>().firstWeapon = 7;
				}else{
					FirstWeapon = Weapons.MG42;
					GunSelection();
				}
				break;
			}
		}
		
	}
}
