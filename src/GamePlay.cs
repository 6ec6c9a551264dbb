/*
 * Runs one race level. Awake activates the track for the current mode and level, setting a time
 * limit in NormalMode or a coin target and time limit in FreeMode. Start resets the shared end
 * flags, pauses menu music and finds the player controller. While isEnd is false, Update checks
 * for an ending and starts a two-second wait into Failed or Sussessful. Those either offer a
 * revive, which freezes time until Revived or RevivedCross, or unlock progress and fade into the
 * next build index, the result scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class GamePlay : MonoBehaviour {

	public AudioSource buttonClick;
	public GameObject FreeModeTracks, enviornmentFreeMode, NormalModeTracks, colliderNormalMode, ReviveScreen, watchVideo, reviveButton;
	public GameObject menuSound, timeBar;
	public Text levelNo, levelDetails;
	int coinsToCollect;
	int life;
	int maxLife;
	bool rewaredVideoAvailable;
	public Text reviveStatement;
	public RGSK.PlayerControl playerControler;
	public GameObject coinsToDisplay;
	public Text coinsDisplay;

    [Header("ScreenFade")]
	public Image screenFade;
	public float fadeSpeed = 1f;
	public bool fadeOnStart = true;
	public bool fadeOnExit = true;

	bool cashRevive;

    void Awake () {
		TracksActivation ();
		// Awake runs before Start, so the coin target from TracksActivation is already on the
		// label; in NormalMode it stays 0.
		GameConstantLocal.CoinsCount = 0;
		coinsDisplay.text = GameConstantLocal.CoinsCount + " / " + coinsToCollect;
    }

	void Start()
	{
		if (fadeOnStart && screenFade) StartCoroutine(ScreenFadeOut(fadeSpeed));
		menuSound = GameObject.Find ("MenuSound");
		if (menuSound) 
		{
			menuSound.GetComponent<AudioSource> ().Pause();    
		}

		life = 0;
		maxLife = 1;
		rewaredVideoAvailable = false;
		// Ending checks stay off while isEnd is true; Revived is the place in this class that sets
		// it false.
		GameConstantLocal.isEnd = true;
		GameConstantLocal.CoinsCount = 0;
		GameConstantLocal.timesUp = false;
		GameConstantLocal.LevelCleared = false;
		GameConstantLocal.Crashed = false;

		if (GameObject.FindGameObjectWithTag ("Player")) {
			playerControler = GameObject.FindGameObjectWithTag ("Player").GetComponent<RGSK.PlayerControl> ();
		}

		if (PlayerPrefs.GetInt ("Ads") == 0) 
		{
			AdsManagerKG.HideBanner ();
		}
	}
	void Update()
	{		
		if (!GameConstantLocal.isEnd)
		{
			GameChecker ();
			coinsDisplay.text = GameConstantLocal.CoinsCount.ToString () + " / " + coinsToCollect.ToString();
		}
	}

	void GameChecker()
	{
		// Order: a FreeMode timeout, then a met FreeMode coin target, then any LevelCleared, then
		// Crashed. Each branch sets isEnd first, so only one wait coroutine starts per ending.
		if (GameConstantLocal.timesUp && GameConstantLocal.gameMode == "FreeMode") 
		{
			GameConstantLocal.isEnd = true;
			StartCoroutine (FailedWaiter(2));
		} else if (GameConstantLocal.CoinsCount >= coinsToCollect && GameConstantLocal.gameMode == "FreeMode") 
		{
			GameConstantLocal.isEnd = true;
			GameConstantLocal.LevelCleared = true;
			StartCoroutine (SussessfulWaiter(2));
		} else if (GameConstantLocal.LevelCleared) {
			GameConstantLocal.isEnd = true;
			StartCoroutine (SussessfulWaiter(2));
		}

		else if (GameConstantLocal.Crashed) {
			GameConstantLocal.isEnd = true;
			StartCoroutine (FailedWaiter(2));
		}

	}

	IEnumerator FailedWaiter(float w){
		// WaitForSeconds follows Time.timeScale, so the two seconds are game time.
		yield return new WaitForSeconds (w);
		Failed ();
	}

	IEnumerator SussessfulWaiter(float w){
		yield return new WaitForSeconds (w);
		Sussessful ();
	}

	void Failed()
	{
		AdsManagerKG.CheckRewardedVideoInterstitialAvailablity ();

		// In NormalMode the first failure revives free (life 0 < 1). After that a revive costs
		// 1500 if cash is strictly above 1500, so exactly 1500 is not enough; otherwise the run
		// goes to the result scene.
		if (GameConstantLocal.gameMode == "NormalMode") {
			if (life < maxLife) {
				life++;
				reviveStatement.text = "Reload form last check point for free.";
				watchVideo.SetActive (false);
				reviveButton.SetActive (true);
				ReviveScreen.SetActive (true);
				Time.timeScale = 0.0f;
			} else if (life >= maxLife && PlayerPrefs.GetInt("CurrentCash") > 1500) {
				// Once set, cashRevive is never cleared in this class, so each later revive is
				// charged.
				cashRevive = true;
				reviveStatement.text = "Reload form last check point by spending 1500 coins.";
				watchVideo.SetActive (true);
				reviveButton.SetActive (false);
				ReviveScreen.SetActive (true);
				Time.timeScale = 0.0f;
			} else {
				if (PlayerPrefs.GetInt ("Ads") == 0) 
				{
					AdsManagerKG.ShowVideoInterstitial ();
					AdsManagerKG.ShowBanner();
				}
				StartCoroutine(ScreenFadeIn(fadeSpeed * 2, true, SceneManager.GetActiveScene().buildIndex + 1));
			}
		} else {
			if (PlayerPrefs.GetInt ("Ads") == 0) {
				AdsManagerKG.ShowVideoInterstitial ();
				AdsManagerKG.ShowBanner ();
			}
			StartCoroutine(ScreenFadeIn(fadeSpeed * 2, true, SceneManager.GetActiveScene().buildIndex + 1));
		}

	}

	public void Revived()
	{
		Time.timeScale = 1.0f;
		ReviveScreen.SetActive (false);
		GameConstantLocal.Crashed = false;
		GameConstantLocal.isEnd = false;
		// playerControler comes from the Player-tagged object found in Start, or keeps its
		// inspector value if none was found.
		playerControler.Respawn ();
		if (cashRevive) {
			PlayerPrefs.SetInt ("CurrentCash", PlayerPrefs.GetInt ("CurrentCash") - 1500);
		}
	}

	public void RevivedCross()
	{
		Time.timeScale = 1.0f;
		StartCoroutine(ScreenFadeIn(fadeSpeed * 2, true, SceneManager.GetActiveScene().buildIndex + 1));
	}

	void Sussessful()
	{
		if (PlayerPrefs.GetInt ("Ads") == 0) {
			AdsManagerKG.ShowVideoInterstitial ();
			AdsManagerKG.ShowBanner ();
		}
		// Progress rises only when the cleared level is exactly one past the saved level and below
		// the cap: saved 4 and clearing level 5 saves 5, while replaying level 3 saves nothing.
		if (GameConstantLocal.LevelId == (PlayerPrefs.GetInt ("NormalLevel") + 1) && GameConstantLocal.gameMode == "NormalMode" && GameConstantLocal.LevelId < 18) {
			PlayerPrefs.SetInt ("NormalLevel", PlayerPrefs.GetInt ("NormalLevel") + 1);
		}
		else if (GameConstantLocal.LevelId == (PlayerPrefs.GetInt ("FreeLevel") + 1) && GameConstantLocal.gameMode == "FreeMode" && GameConstantLocal.LevelId < 12) {
			PlayerPrefs.SetInt ("FreeLevel", PlayerPrefs.GetInt ("FreeLevel") + 1);
		}
		StartCoroutine(ScreenFadeIn(fadeSpeed * 2, true, SceneManager.GetActiveScene().buildIndex + 1));
	}

	public void OnClickNext()
	{
		if (menuSound) 
		{
			menuSound.GetComponent<AudioSource> ().Play();    
		}
		SceneManager.LoadScene (2);
	}


	void TracksActivation()
	{
		levelNo.text = "Level: " + GameConstantLocal.LevelId;
		if (GameConstantLocal.gameMode == "NormalMode") 
		{
			// Tracks are children ordered by level, so level 1 is child 0; a LevelId past the
			// child count makes GetChild throw.
			NormalModeTracks.transform.GetChild (GameConstantLocal.LevelId - 1).gameObject.SetActive (true);
			levelDetails.text = "Reach the finish point to clear the level.";
			colliderNormalMode.SetActive(true);
			timeBar.SetActive (true);
			// Example: level 5 gets 300 + 5 * 60 = 600 seconds.
			GameConstantLocal.timer = 300 + GameConstantLocal.LevelId * 60;
		} else {
			FreeModeTracks.transform.GetChild (GameConstantLocal.LevelId - 1).gameObject.SetActive (true);
			enviornmentFreeMode.SetActive (true);
			timeBar.SetActive (true);
			CoinsToCollect ();
			coinsToDisplay.SetActive (true);
		}
	}

	// alpha set to 1 when the scene starts, then fade out to visible
	public IEnumerator ScreenFadeOut(float speed)
	{
		Color col = screenFade.color;

		// With fadeSpeed 1 the fade-out from opaque lasts one second; it is skipped if the overlay
		// already has some alpha.
		if (col.a > 0)
			yield break;

		col.a = 1;
		screenFade.color = col;

		while (col.a > 0)
		{
			col.a -= Time.deltaTime * speed;
			screenFade.color = col;
			yield return null;
		}
	}

	// alpha set to 0, then fade in to white
	public IEnumerator ScreenFadeIn(float speed, bool loadScene, int scene)
	{
		Color col = screenFade.color;
		col.a = 0;
		screenFade.color = col;

		while (col.a < 1)
		{
			col.a += Time.deltaTime * speed;
			screenFade.color = col;

			yield return null;

			// loadScene is not read here; the scene always loads once alpha reaches 1, half a
			// second at speed 2.
			if (col.a >= 1)
			{
				SceneManager.LoadScene (scene);
			}
		}
	}

	public void PauseResume()
	{
		RGSK.RaceManager.instance.PauseRace ();
	}
	public void Restart()
	{
		if (PlayerPrefs.GetInt ("Ads") == 0) 
		{
			AdsManagerKG.ShowStaticInterstitial ();
		}
		// A paused race is resumed through the race manager before the scene is left.
		if (RGSK.RaceManager.instance._raceState == RGSK.RaceManager.RaceState.Paused) {
			PauseResume ();
		}
		if (fadeOnExit && screenFade)
			StartCoroutine(ScreenFadeIn(fadeSpeed * 2, true, SceneManager.GetActiveScene().buildIndex));
		else
			SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
	}
	public void Exit()
	{
		if (menuSound) 
		{
			menuSound.GetComponent<AudioSource> ().Play();
		}
		if (RGSK.RaceManager.instance._raceState == RGSK.RaceManager.RaceState.Paused) {
			PauseResume ();
		}
		if (PlayerPrefs.GetInt ("Ads") == 0) 
		{
			AdsManagerKG.ShowVideoInterstitial ();
		}
		if (fadeOnExit && screenFade)
			StartCoroutine(ScreenFadeIn(fadeSpeed * 2, true, 1));
		else
			SceneManager.LoadScene (1);
	}

	void CoinsToCollect()
	{
		// FreeMode coin targets and time limits per level; any level outside 1 to 12 leaves the
		// target at 0, which the coin check in GameChecker meets at once.
		switch (GameConstantLocal.LevelId) 
		{
		case 1:
			coinsToCollect = 6;
			GameConstantLocal.timer = 120;
			break;
		case 2:
			coinsToCollect = 15;
			GameConstantLocal.timer = 180;
			break;
		case 3:
			coinsToCollect = 16;
			GameConstantLocal.timer = 200;
			break;
		case 4:
			coinsToCollect = 33;
			GameConstantLocal.timer = 250;
			break;
		case 5:
			coinsToCollect = 17;
			GameConstantLocal.timer = 200;
			break;
		case 6:
			coinsToCollect = 41;
			GameConstantLocal.timer = 250;
			break;
		case 7:
			coinsToCollect = 42;
			GameConstantLocal.timer = 280;
			break;
		case 8:
			coinsToCollect = 40;
			GameConstantLocal.timer = 250;
			break;
		case 9:
			coinsToCollect = 65;
			GameConstantLocal.timer = 350;
			break;
		case 10:
			coinsToCollect = 80;
			GameConstantLocal.timer = 450;
			break;
		case 11:
			coinsToCollect = 74;
			GameConstantLocal.timer = 450;
			break;
		case 12:
			coinsToCollect = 90;
			GameConstantLocal.timer = 500;
			break;
		}
		levelDetails.text = "Find and Collect " + coinsToCollect + " Coins to clear the level.";
	}

}
