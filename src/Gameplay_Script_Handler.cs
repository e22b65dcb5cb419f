/*
 * Runs one gameplay scene. Awake collects each child of totalLevels_Parent as a level and
 * activates the one whose 1-based number is saved in PlayerPrefs. It then shows a two-second
 * loading screen followed by that level's objective dialog, and pressing OK there turns on the
 * level's Enemies and, half a second later, the three gameplay buttons. AllEnemiesKilled and
 * PlayerDied both go through LevelOver to the complete or fail dialog, and
 * level_complete_or_fail_event lets only the first of those run. Pause and level end slow
 * Time.timeScale almost to a stop, and resume, restart and home set it back to 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Gameplay_Script_Handler : MonoBehaviour {

//################### Objective Screens and Objective Text ##############################
	[Header ("### Objective Screens and Objective Text ###")]
	public GameObject objective_dailoug;
	/// <summary>
	/// Its text element is found as child 1 of this dialog, then that child's child 0, the same
	/// layout objective_dailoug uses.
	/// </summary>
	public GameObject secObjective_dailoug;
	/// <summary>
	/// Indexed by selectedLevel_Prefs - 1, so entry 0 holds the objective for level 1.
	/// </summary>
	public string[] objectiveText;
	/// <summary>
	/// Indexed directly by the value given to openSecondaryObjective, with no offset.
	/// </summary>
	public string[] secObjective;


//################### Gameplay Screen Buttons ##############################
	[Header ("### Assign Gameplay Button ###")]
	public GameObject gp_1;
	public GameObject gp_2;
	public GameObject gp_3;
		
//################### Loading Screen ##############################
	[Header ("### Loading Screen ###")]
	public GameObject loadingScreenObject;

//################### Level Paused Dialog ##############################
	[Header ("### Level Paused Dialoug ###")]
	public GameObject pause_dailoug;

//################### Level Failed Dialog ##############################
	[Header ("### Level Failed Dialoug ###")]
	public GameObject level_fail;

//################### Level Complete Dialog ##############################
	[Header ("### Level Complete Dialoug ###")]
	public GameObject level_complete;
	/// <summary>
	/// Shows the player's total cash after the level reward is added, not the reward alone.
	/// </summary>
	public Text CompleteDialogueCashText;
	
//################### Total Levels in Scene  ##############################
	[Header ("### Total Levels in Scene ###")]
	[Header ("-- No need to assign levels here automatically assigned on runtime --")]
	// level 1.... n 
	[SerializeField]
	GameObject[] totalLevels;
	/// <summary>
	/// Only its direct children, in sibling order, become levels: child 0 is level 1, child 1 is
	/// level 2.
	/// </summary>
	public GameObject totalLevels_Parent;


//################### Other Gameplay Variables ##############################
	[Header ("### Other Gameplay Variables ###")]
	public bool level_complete_or_fail_event;

	/// <summary>
	/// Set when the end-of-level ad is requested, so showAds requests it at most once per scene
	/// load.
	/// </summary>
	public bool displayAdsOnce;

	/// <summary>
	/// When set to true while playing, the next Update opens the complete dialog and sets this back
	/// to false.
	/// </summary>
	public bool level_complete_test;

	/// <summary>
	/// When set to true while playing, the next Update opens the fail dialog and sets this back to
	/// false.
	/// </summary>
	public bool level_fail_test;

	/// <summary>
	/// Shown in place of the complete dialog the first time level 3 is finished.
	/// </summary>
	public GameObject rate_us_dialoug;


	/// <summary>
	/// 1-based level number. Every level, objective and enemy lookup subtracts 1 from it.
	/// </summary>
	public int selectedLevel_Prefs;

	/// <summary>
	/// Raised by one in PlayerPrefs when the level just completed equals it.
	/// </summary>
	public int unlockedLevel_Prefs;

	/// <summary>
	/// Shows kills as "killed / total", written by UpdateTotalKills.
	/// </summary>
	public Text TargetsKilled;

	/// <summary>
	/// Turned on by LevelModel.Start for levels that have GiveWeaponCycle set.
	/// </summary>
	public GameObject WeaponCycleBtn;

	/// <summary>
	/// LevelModel calls back into the handler through this reference.
	/// </summary>
	public static Gameplay_Script_Handler gsh;

	void Awake () {
		// This is set before loadLevel runs, because activating a level wakes its LevelModel, and
		// that model's Start calls back through gsh.
		gsh = this;
		/* Initializing all the levels in scene automatically*/

		totalLevels = new GameObject[totalLevels_Parent.transform.childCount];
		// Any serialized contents of totalLevels are replaced by the children found here.
		for (int i = 0; i < totalLevels_Parent.transform.childCount; i++) {
			totalLevels [i] = totalLevels_Parent.transform.GetChild (i).gameObject;
		}

		if (SoundManager_Script._instance != null) {
			SoundManager_Script._instance.playMusic_Sound (SoundManager_Script._instance.gpSound);
			// The listener is turned back on here because both end dialogs turn it off.
			SoundManager_Script._instance.gameObject.GetComponent <AudioListener> ().enabled = true;
		}

		selectedLevel_Prefs = PlayerPrefs.GetInt (MyGameConstants.currentLevelPref, 1);

		Debug.Log("Hide Banner and Log Screen Event Call Sent");
		CustomAnalytics.logDesignEvent("User started playing " + selectedLevel_Prefs);
		ConsoliPELDERIXUtills.hideBanner();

		unlockedLevel_Prefs = PlayerPrefs.GetInt (MyGameConstants.unlockedLevelPref, 1);
		// The scene starts at normal speed whatever value an earlier scene left.
		Time.timeScale=1;
		PlayerPrefs.SetInt("ChartBoastPart",1);

		// With five child levels, a saved 5 activates child 4, while a saved 6 activates none.
		if (selectedLevel_Prefs <= totalLevels.Length) {
			loadLevel (selectedLevel_Prefs);
		}
		StartCoroutine(loadScreenDisplay());

	}

	/// <summary>
	/// The buttons stay hidden behind the loading screen for two seconds of scaled time. They come
	/// back only after the objective's OK is pressed.
	/// </summary>
	IEnumerator loadScreenDisplay(){
		loadingScreenObject.SetActive (true);
		hide_all_game_play_buttons ();
		yield return new WaitForSeconds (2f);
		loadingScreenObject.SetActive (false);
		initializeObjective_Text ();
	}

	void initializeObjective_Text(){
		objective_text (objectiveText [selectedLevel_Prefs-1]);
		objective_dailoug.SetActive (true);
	}

	void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			pause_game_play ();
		}

		if (level_complete_test) {
			level_complete_test = false;
			level_complete_dailoug();
		}
		if (level_fail_test) {
			level_fail_test = false;
			level_fail_dailoug();
		}

	}

	public void rateUSButton()
	{
		if(SoundManager_Script._instance != null)
		{
			SoundManager_Script._instance.buttonClickSound();
		}
		CustomAnalytics.logDesignEvent("User Rated from Gameplay");

		ConsoliPELDERIXUtills.openRateApp ();
	}

	public void hide_all_game_play_buttons(){
		gp_1.SetActive (false);
		gp_2.SetActive (false);
		gp_3.SetActive (false);
	}

	public void show_all_game_play_buttons(){
		gp_1.SetActive (true);
		gp_2.SetActive (true);
		gp_3.SetActive (true);
	}

	void objective_text(string text){
		// Relies on the dialog's hierarchy keeping its text under child 1, then child 0.
		objective_dailoug.transform.GetChild (1).GetChild (0).GetComponent <Text> ().text = text;
	}
	void objective_textSec(int index){
		secObjective_dailoug.transform.GetChild (1).GetChild (0).GetComponent <Text> ().text = secObjective[index];
	}


	public void openSecondaryObjective(int index){
		secObjective_dailoug.SetActive (true);
		objective_textSec (index);
	}
	
	public void Ok_dailoug_pressed(){
		if (SoundManager_Script._instance != null) {
			SoundManager_Script._instance.buttonClickSound ();
		}
		objective_dailoug.SetActive (false);
			
		if (SoundManager_Script._instance != null) {
			SoundManager_Script._instance.buttonClickSound ();
		}

		// The buttons reappear half a second after the dialog closes.
		StartCoroutine (show_game_play_buttons_after(0.5f));

		CustomAnalytics.logLevelStarted("Level Started " , selectedLevel_Prefs.ToString());

		// The enemies stay inactive through the loading screen and the objective dialog and start
		// only here.
		totalLevels [selectedLevel_Prefs - 1].GetComponent<LevelModel> ().Enemies.SetActive (true);
		
	}

	public void Ok_dailoug_pressedSec(){
		if (SoundManager_Script._instance != null) {
			SoundManager_Script._instance.buttonClickSound ();
		}
		secObjective_dailoug.SetActive (false);
		if (SoundManager_Script._instance != null) {
			SoundManager_Script._instance.buttonClickSound ();
		}
		
	}

	IEnumerator  show_game_play_buttons_after(float delay){
		
		yield return new WaitForSeconds (delay);
		show_all_game_play_buttons ();
	}

	// will be called on pause button pressed
	public void pause_game_play () {
		if(SoundManager_Script._instance != null)
		{
			SoundManager_Script._instance.buttonClickSound ();
			SoundManager_Script._instance.gp_Sound_Stop ();
		}
		hide_all_game_play_buttons ();
		// The wait runs on scaled time, so the world keeps moving for half a second under the
		// pause dialog before it is slowed; resuming within that half second stops it.
		StartCoroutine("delayedTimeScaler_Pause");
			
		pause_dailoug.SetActive (true);

		// Without includeInactive, GetComponentsInChildren finds only AI components on active
		// objects.
		foreach(AI child in totalLevels[selectedLevel_Prefs - 1].GetComponent<LevelModel> ().Enemies.GetComponentsInChildren<AI> ())
		{
			child.enabled = false;
		}
	}

	/// <summary>
	/// This is started and stopped by its string name, so renaming it breaks the StopCoroutine call
	/// in resume_game_play.
	/// </summary>
	IEnumerator delayedTimeScaler_Pause()
	{
		yield return new WaitForSeconds (0.5f);
		// Any other scaled-time wait still running, such as the one in LevelOver, barely advances
		// until timeScale is set back to 1.
		Time.timeScale = .0000001f;
		Debug.Log("Interstitial Call Sent Now Show Ad = Pause Interstitial");
		ConsoliPELDERIXUtills.showAd((int)AD_LOCATION.PAUSE);

	}

	public void resume_game_play () {
		if(SoundManager_Script._instance != null)
		{
			SoundManager_Script._instance.buttonClickSound ();
			SoundManager_Script._instance.gp_Sound_Resume ();
		}
		show_all_game_play_buttons ();

		// A resume within the half-second wait cancels the pending slowdown and the pause ad
		// request.
		StopCoroutine("delayedTimeScaler_Pause");
		Time.timeScale = 1;
			
		pause_dailoug.SetActive (false);

		foreach(AI child in totalLevels[selectedLevel_Prefs - 1].GetComponent<LevelModel> ().Enemies.GetComponentsInChildren<AI> ())
		{
			child.spawned = true;
			child.enabled = true;
		}
	}


	// will be called on restart button pressed
	public void restart_game_play() {
		if (SoundManager_Script._instance != null) {
			SoundManager_Script._instance.buttonClickSound ();
		}
		Time.timeScale = 1;
		// Reloads the current scene by its build index, so all level state starts over.
		SceneManager.LoadScene (SceneManager.GetActiveScene().buildIndex);

	}


	// will be called  on exit button pressed rate us dialoug
	public void home() {
		if (SoundManager_Script._instance != null) {
			SoundManager_Script._instance.buttonClickSound ();
		}
		Time.timeScale = 1;
		// Loads the scene at build index 1.
		SceneManager.LoadScene (1);

	}

	//########### THIS METHOD IS CALLED BY NOT NOW BUTTON Of RATE Dialog 

	// will be called on not now button pressed assign in gameplay script object
	public void not_now_rate () {
		if (SoundManager_Script._instance != null) {
			SoundManager_Script._instance.buttonClickSound ();
		}

		rate_us_dialoug.SetActive (false);
		// The complete dialog opens here with the Animator on its child 1 turned off.
		level_complete.transform.GetChild (1).GetComponent <Animator> ().enabled = false;
		level_complete.SetActive (true);
	}




//################### LEVEL COMPLETE AND LEVEL FAILED DAILOUG ##############################


	public void level_fail_dailoug () {

		// A second call, for example a death after all enemies are killed, does nothing once
		// either end dialog has run.
		if (level_complete_or_fail_event == false) {

			CustomAnalytics.logLevelFailed("Level Failed " , selectedLevel_Prefs.ToString());
			level_complete_or_fail_event = true;

			if (SoundManager_Script._instance != null) {
				SoundManager_Script._instance.gp_Sound_Stop ();
				SoundManager_Script._instance.levelFail_Or_CompleteSound(SoundManager_Script._instance.levelFail);
			}
			
			hide_all_game_play_buttons ();
			Handheld.Vibrate ();
			level_fail.SetActive (true);

			// The whole level object is turned off, including its enemies and environment.
			totalLevels[selectedLevel_Prefs - 1].SetActive(false); // levels scene off

			if (SoundManager_Script._instance != null) {
				SoundManager_Script._instance.gameObject.GetComponent <AudioListener> ().enabled = false;
			}


			// Time slows only after a one-second delay, so the dialog and sound start at normal
			// speed.
			StartCoroutine(delayedTimeScaler_CompleteFail());
		}
	}


	public void level_complete_dailoug () {

		if (level_complete_or_fail_event == false) {

			level_complete_or_fail_event = true;
			CustomAnalytics.logLevelCompleted("Level Completed " , selectedLevel_Prefs.ToString());

			// The next level is unlocked only when the finished level is the highest one unlocked.
			// For example, current 3 and unlocked 3 gives unlocked 4, while replaying level 2
			// leaves it at 3.
			if (PlayerPrefs.GetInt (MyGameConstants.currentLevelPref, 1) == PlayerPrefs.GetInt (MyGameConstants.unlockedLevelPref, 1)) {
				PlayerPrefs.SetInt (MyGameConstants.unlockedLevelPref, PlayerPrefs.GetInt (MyGameConstants.unlockedLevelPref, 1) + 1);
				unlockedLevel_Prefs = PlayerPrefs.GetInt (MyGameConstants.unlockedLevelPref, 1);
			}
			// The reward grows by 100 per level: level 1 gives 1000, and level 5 gives 1000 + 4 *
			// 100 = 1400.
			MyGameConstants.AddCash(1000 + ((selectedLevel_Prefs - 1) * 100));
			CompleteDialogueCashText.text = MyGameConstants.getCash().ToString();

			Handheld.Vibrate ();

			if (SoundManager_Script._instance != null) {
				SoundManager_Script._instance.gp_Sound_Stop ();
				SoundManager_Script._instance.levelFail_Or_CompleteSound(SoundManager_Script._instance.levelComplete);
			}
			
			hide_all_game_play_buttons ();

			// The "rateDialoug_show" flag limits the rate dialog to one showing. After that,
			// not_now_rate opens the complete dialog.
			if (PlayerPrefs.GetInt (MyGameConstants.currentLevelPref, 1) == 3 && PlayerPrefs.GetInt ("rateDialoug_show") != 1) {
				PlayerPrefs.SetInt ("rateDialoug_show", 1);
				rate_us_dialoug.SetActive (true);

			} else {
				rate_us_dialoug.SetActive (false);
				level_complete.SetActive (true);
			}

			if (SoundManager_Script._instance != null) {
				SoundManager_Script._instance.gameObject.GetComponent <AudioListener> ().enabled = false;
			}
			totalLevels[selectedLevel_Prefs - 1].SetActive(false);
			
			StartCoroutine(delayedTimeScaler_CompleteFail());
		}
	}

	/// <summary>
	/// The wait is one second of scaled time. Time is then slowed and the end-of-level ad is
	/// requested.
	/// </summary>
	IEnumerator delayedTimeScaler_CompleteFail()
	{
		yield return new WaitForSeconds (1f);
		Time.timeScale = .0000001f;

		showAds ();

	}



	public void next_button_pressed() {

		if (SoundManager_Script._instance != null) {
			SoundManager_Script._instance.buttonClickSound ();
		}


		if (SoundManager_Script._instance != null) {
			SoundManager_Script._instance.buttonClickSound ();

			SoundManager_Script._instance.Stop_levelFail_Or_CompleteSound ();
		}
		// Leaves "Coming_From_GP" set to "Yes" in PlayerPrefs before loading the scene at index 1.
		PlayerPrefs.SetString("Coming_From_GP","Yes");
		PlayerPrefs.SetInt("ChartBoastPart",0);
		SceneManager.LoadScene (1);

	}



//################### LOAD LEVEL AT START METHOD ##############################

	void loadLevel(int levelNumber)	{
		// levelNumber is 1-based, as selectedLevel_Prefs.
		totalLevels[levelNumber - 1].SetActive (true);
	}


	void showAds(){
		if (displayAdsOnce == false) {
			displayAdsOnce = true;
			PlayerPrefs.SetInt("ChartBoastPart",1);
			Debug.Log ("Interstitial Call Sent Now Show Ad = Gameplay(Fail/Complete) Interstitial");
			ConsoliPELDERIXUtills.showAd ((int)AD_LOCATION.GAMEPLAY);
		}
	}

	/// <summary>
	/// For example, a total of 10 with 3 remaining shows "7 / 10".
	/// </summary>
	public void UpdateTotalKills (int TotalNoEnemies, int RemainingNoEnemies) {
		TargetsKilled.text = (TotalNoEnemies-RemainingNoEnemies).ToString() + " / " + TotalNoEnemies.ToString(); 
	}

	public void AllEnemiesKilled()
	{
		StartCoroutine(LevelOver(true));
	}

	public void PlayerDied()
	{
		StartCoroutine(LevelOver(false));
	}

	/// <summary>
	/// Hides the buttons, waits two seconds of scaled time, and turns off the level's MainFPS
	/// before opening the matching dialog.
	/// </summary>
	IEnumerator LevelOver(bool isComplete)
	{
		hide_all_game_play_buttons();
		yield return new WaitForSeconds(2f);
		totalLevels[selectedLevel_Prefs - 1].GetComponent<LevelModel>().MainFPS.SetActive(false);
		if(isComplete)
		{
			level_complete_dailoug();
		}else{
			level_fail_dailoug();
		}
	}
	
}
