/*
 * Runs the result scene reached after a race. Start fades the overlay away, shows a banner when
 * ads are on, and picks one panel from the shared flags. A cleared level also pays a cash bonus
 * and may raise the rate prompt. Update keeps the cash label current, hides the remove-ads buttons
 * once ads are off, and polls the ads manager for a rewarded video result. Buttons leave either
 * through the white fade to a fixed build index or through an async load of the previous build
 * index, which is the gameplay scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOVer : MonoBehaviour {

	public GameObject timesUp, levelCleared, crashed;
	public AudioSource buttonClick;
	public GameObject loadingScreen, AllLevelsCleared, rateUsScreen, missionScreen; 
	public Text winBonus, carHealthBonus, timeBonus, total, currentCash;
	int winBonusInt, carHealthBonusInt, timeBonusint, totalInt, starReward, starsEarned;
	public GameObject stars;
	GameObject menuSound;
	public Image loadingBar;
	private AsyncOperation async;
	public GameObject localAd;
	public GameObject removeAds;
	public GameObject removeAds_summary;


	public GameObject rewardedVideoButton, reward;

    [Header("ScreenFade")]
	public Image screenFade;
	public float fadeSpeed = 0.25f;
	public bool fadeOnStart = true;
	public bool fadeOnExit = true;

    void Start () {
        // fade from white when the scene loads
        if (screenFade)
            StartCoroutine (ScreenFadeOut (fadeSpeed));



		// An "Ads" value of 0 means ads are shown; Update hides the remove-ads buttons once it
		// reads 1.
		if (PlayerPrefs.GetInt("Ads") == 0) 
		{
			AdsManagerKG.ShowBanner ();
		}

		menuSound = GameObject.Find ("MenuSound");
		if (menuSound) 
		{
			menuSound.GetComponent<AudioSource> ().Play ();    
		}

		// Time-up wins over a clear, and any run that is neither is shown as a crash.
		if (GameConstantLocal.timesUp) {
			timesUp.SetActive (true);
		} else {
			if (GameConstantLocal.LevelCleared) {
				if (GameConstantLocal.gameMode == "NormalMode") 
				{
					// 18 and 12 match the level caps GamePlay uses when unlocking NormalMode and
					// FreeMode levels.
					if (GameConstantLocal.LevelId == 18) {
						AllLevelsCleared.SetActive (true);
					} else {
						levelCleared.SetActive (true);
					}
				} else if(GameConstantLocal.gameMode == "FreeMode"){
					if (GameConstantLocal.LevelId == 12) {
						AllLevelsCleared.SetActive (true);
					} else {
						levelCleared.SetActive (true);
					}
				}
				// Only a cleared level pays out or counts toward the rate prompt.
				updateScores ();
				rateUsPopUp ();
			} else {
				crashed.SetActive (true);
			}
		}

		currentCash.text = "x " + PlayerPrefs.GetInt ("CurrentCash");
    }

	void Update()
	{
		currentCash.text = "x " + PlayerPrefs.GetInt ("CurrentCash");

		if (PlayerPrefs.GetInt ("Ads") == 1) {
			if (removeAds.activeSelf) 
			{
				removeAds.SetActive (false);
				removeAds_summary.SetActive (false);
			}
		}

		// Clearing the completed flag after reading it means later frames pass false, so the 2500
		// reward is granted once per completed video.
		if (AdsManagerKG.rewardedVideoCallBackReturned) {
			RewardedVideoStatus (AdsManagerKG.rewardedVideoCompleted);
			AdsManagerKG.rewardedVideoCompleted = false;
		}

	}
	public void updateScores()
	{
		// Example: level 3 gives 1500 + 3 * 1500 = 6000.
		winBonusInt = 1500 + (GameConstantLocal.LevelId * 1500);
		winBonus.text = winBonusInt.ToString ();

		// Vehicles 0 to 4 add 0%, 10%, 15%, 20% or 25% of the win bonus, truncated by the int
		// cast; level 3 with vehicle 2 gives 900. Any other index keeps the field's earlier value,
		// 0 on first use.
		if (PlayerPrefs.GetInt ("SelectedVehicle") == 0) {
			carHealthBonusInt = winBonusInt * 0;
		} else if (PlayerPrefs.GetInt ("SelectedVehicle") == 1) {
			carHealthBonusInt = (int)(winBonusInt * 0.1f);
		} else if (PlayerPrefs.GetInt ("SelectedVehicle") == 2) {
			carHealthBonusInt = (int)(winBonusInt * 0.15f);
		} else if (PlayerPrefs.GetInt ("SelectedVehicle") == 3) {
			carHealthBonusInt = (int)(winBonusInt * 0.2f);
		} else if (PlayerPrefs.GetInt ("SelectedVehicle") == 4) {
			carHealthBonusInt = (int)(winBonusInt * 0.25f);
		}

		carHealthBonus.text = carHealthBonusInt.ToString ();
		// Three coins per whole second left: 42.7 s gives 126, so the level 3 example totals 6000
		// + 900 + 126 = 7026.
		timeBonusint = (Mathf.FloorToInt(GameConstantLocal.timer) * 3);
		timeBonus.text = timeBonusint.ToString ();
		totalInt = winBonusInt + carHealthBonusInt + timeBonusint;
		total.text = totalInt.ToString ();
		// The total is added to saved cash on each call; Start makes one call per cleared result.
		PlayerPrefs.SetInt ("CurrentCash", PlayerPrefs.GetInt ("CurrentCash") + totalInt);
		currentCash.text = "x " + PlayerPrefs.GetInt ("CurrentCash");
		missionScreen.SetActive(true);
	}

	public void updateStars()
	{
	}

    public void LoadNextScene()
    {
        // fade to white before loading the next scene
        if (screenFade)
            StartCoroutine(ScreenFadeIn(fadeSpeed * 2, true, SceneManager.GetActiveScene().buildIndex + 1));
    }

    //-------------------------------------------------------------------------------------------------------------------------------------------------

    // alpha set to 1 when the scene starts, then fade out to visible
    public IEnumerator ScreenFadeOut(float speed)
    {
        Color col = screenFade.color;

        // The fade runs only when the overlay starts fully transparent; it then jumps to opaque
        // and loses speed alpha per second, so 0.25 takes four seconds.
        if(col.a > 0)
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
        // Alpha climbs speed per second; callers pass fadeSpeed * 2, so 0.5 reaches opaque in two
        // seconds.
        Color col = screenFade.color;
        col.a = 0;
        screenFade.color = col;

        while (col.a < 1)
        {
            col.a += Time.deltaTime * speed;
            screenFade.color = col;

            yield return null;

            // Checked after the yield, so the fully opaque frame is drawn before the scene loads
            // or the app quits.
            if (col.a >= 1)
            {
                if(loadScene)
                    SceneManager.LoadScene(scene);
                else//quit application
                    Application.Quit();
            }
        }
    }

    public void LoadPreviousScene()
    {
        StartCoroutine(LoadScene());
    }


	private IEnumerator LoadScene()
	{
		// GamePlay reaches this scene at its own build index plus one, so minus one reloads the
		// gameplay scene, which reads LevelId in Awake.
		async = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex - 1);
		while (!async.isDone)
		{
			if (loadingBar)
			{
				// Unity reports async progress up to 0.9 until the scene activates, so the bar
				// does not reach full.
				loadingBar.fillAmount = async.progress;
			}
			yield return null;                                                              
		}
	}

	public void OnClickNext()
	{
		buttonClick.Play();
		// Raised before loading so GamePlay's Awake activates the next track.
		GameConstantLocal.LevelId = GameConstantLocal.LevelId + 1;
		if (PlayerPrefs.GetInt ("Ads") == 0) {
			AdsManagerKG.ShowStaticInterstitial ();
			AdsManagerKG.HideBanner();
		}
		loadingScreen.SetActive (true);
		LoadPreviousScene();
	}

	public void OnClickRestart()
	{
		buttonClick.Play();
		if (PlayerPrefs.GetInt ("Ads") == 0) 
		{
			AdsManagerKG.ShowStaticInterstitial ();
			AdsManagerKG.HideBanner();
		}
		loadingScreen.SetActive (true);
		LoadPreviousScene();
	}

	public void rateUsPopUp()
	{
		// Counter: 0 becomes 1 with no prompt; 1 shows the prompt on each clear; 2 and 3 count
		// down; 4 or more never prompts. "Later" stores 3, so the prompt returns on the third
		// clear after it.
		if (PlayerPrefs.GetInt ("RateUs") < 4) {
			if (PlayerPrefs.GetInt ("RateUs") == 0) {
				PlayerPrefs.SetInt ("RateUs", PlayerPrefs.GetInt ("RateUs") + 1);
			} else if (PlayerPrefs.GetInt ("RateUs") == 1) {
				rateUsScreen.SetActive (true);
			} else {
				PlayerPrefs.SetInt ("RateUs", PlayerPrefs.GetInt ("RateUs") - 1);
			}
		}
	}

	public void OnClickRateUS()
	{
		buttonClick.Play();
		PlayerPrefs.SetInt ("RateUs", 4);
		GoTORateUSLink ();
	}

	public void onClickRateUsYes()
	{
		buttonClick.Play();
		rateUsScreen.SetActive (false);
		PlayerPrefs.SetInt ("RateUs", 4);
		GoTORateUSLink ();
	}
	public void onClickRateUsLater()
	{
		buttonClick.Play();
		PlayerPrefs.SetInt ("RateUs", 3);
		rateUsScreen.SetActive (false);
	}
	public void GoTORateUSLink()
	{
		Application.OpenURL("market://details?id=com.koolgames.car.stunts.game.android");
	}

	public void onClickMissionCross()
	{
		buttonClick.Play();
		missionScreen.SetActive (false);
	}

	public void OnClickMoreGames()
	{
		buttonClick.Play();
		Application.OpenURL("market://search?q=pub:Privevio+Games");
	}

	public void OnClickSelectMode()
	{
		if (PlayerPrefs.GetInt ("Ads") == 0) 
		{
			AdsManagerKG.ShowVideoInterstitial ();
			AdsManagerKG.ShowBanner ();
		}
		buttonClick.Play();
	}

	public void OnClickMainMenu()
	{
		if (PlayerPrefs.GetInt ("Ads") == 0) 
		{
			AdsManagerKG.ShowVideoInterstitial ();
			AdsManagerKG.ShowBanner ();
		}
		buttonClick.Play();
		// Build indices 1, 4 and 7 are the scenes these handlers name: main menu, garage and
		// store.
		if (screenFade)
			StartCoroutine(ScreenFadeIn(fadeSpeed * 2, true, 1));
	}

	public void OnClickGarage()
	{
		buttonClick.Play();
		if (screenFade)
			StartCoroutine(ScreenFadeIn(fadeSpeed * 2, true, 4));
	}

	public void OnFaceBook()
	{
		buttonClick.Play();
		Application.OpenURL("https://www.facebook.com/JalreBex/");
	}
	public void OnTweeter()
	{
		buttonClick.Play();
		Application.OpenURL("https://twitter.com/JalreBex");
	}

	public void onClickRewardedVideo()
	{
		AdsManagerKG.CheckRewardedVideoInterstitialAvailablity ();
		Time.timeScale = 1.0f;
		if (AdsManagerKG.rewardedVideoAvailability) 
		{
			AdsManagerKG.ShowRewardedVideoInterstitial();
		} else {
			// The one reward panel is reused for both messages; its first child holds the two Text
			// objects written here.
			reward.transform.GetChild (0).GetChild (0).GetComponent<Text> ().text = "Sorry!";
			reward.transform.GetChild (0).GetChild (1).GetComponent<Text> ().text = "No Offers Currently Available";

			reward.SetActive (true);
		}

	}

	public void CloseReward()
	{
		reward.SetActive (false);
		// Closing either message also hides the rewarded-video button, so the offer is taken once
		// per visit to this scene.
		rewardedVideoButton.SetActive (false);
	}

	private void RewardedVideoStatus(bool completed)
	{
		if (completed)
		{
			// Update shows the new total on the next frame.
			PlayerPrefs.SetInt ("CurrentCash", PlayerPrefs.GetInt ("CurrentCash") + 2500);
			reward.transform.GetChild (0).GetChild (0).GetComponent<Text> ().text = "Congrats!";
			reward.transform.GetChild (0).GetChild (1).GetComponent<Text> ().text = "You Have Successfully Earned: 2500 Coins.";


			reward.SetActive (true);
		}
		else {

		}
	}

	public void OnClickStore(){
		buttonClick.Play();
		// The current build index is saved in storeScene before the store scene loads.
		GameConstantLocal.storeScene = SceneManager.GetActiveScene ().buildIndex;
		StartCoroutine(ScreenFadeIn(fadeSpeed * 2, true, 7));
	}

	/// <LocalAds_Methods>
	public void OnClickAd()
	{
		// Both local ad buttons open the listing for localAdId and then hide the ad panel.
		Application.OpenURL("market://details?id=" + GameConstantLocal.localAdId);
		localAd.SetActive (false);
	}
		

	public void OnClickInstall()
	{
		Application.OpenURL("market://details?id=" + GameConstantLocal.localAdId);
		localAd.SetActive(false);
	}

	public void OnCloseAd()
	{
		localAd.SetActive(false);
	}

	/// <summary>
	/// Asks the Android package manager through the Java bridge for a launch intent for bundleID; a
	/// null intent or a thrown Java exception returns false. It needs the Android player to run.
	/// </summary>
	public bool IsAppInstalled(string bundleID){
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
		Debug.Log(" ********LaunchOtherApp ");
		AndroidJavaObject launchIntent = null;
		//if the app is installed, no errors. Else, doesn't get past next line
		try{
			launchIntent = packageManager.Call<AndroidJavaObject> ("getLaunchIntentForPackage",bundleID);
		}catch(System.Exception e){
			Debug.Log("exception"+e.Message);
		}

		if (launchIntent == null)
			return false;
		return true;
	}

	/// </LocalAds_Methods>


}
