/*
 * Drives the end screen, scene 6, by setting the GameConstantLocal flags a level would leave and
 * loading it, then checking which panels show, what the texts say, the cash saved in PlayerPrefs
 * and the lines printed by the stubbed ads and device. The tests expect the outcome panel to
 * follow the flags, with times up ranking above a clear, and money to move only on a clear or a
 * watched rewarded video. Buttons are named by the public methods they call, the form
 * Host.Command's Press looks up.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The end screen, scene 6, as the start builds it after a level.</summary>
public class EndScreenTests : SceneTest
{
	/// <summary>Loads the end screen with the flags that the level leaves.</summary>
	static void End(string mode, int level, bool cleared, bool timesUp = false)
	{
		GameConstantLocal.gameMode = mode;
		GameConstantLocal.LevelId = level;
		GameConstantLocal.LevelCleared = cleared;
		GameConstantLocal.timesUp = timesUp;
		SceneManager.LoadScene(6);
		// In Host.Command's terms this is round(0.1 × 30) = 3 frames: the stub SceneManager loads
		// scene 6 at the end of the first, where Host.EndScreen builds its objects; the second
		// runs the scripts' Awake, Start and first Update; the third runs one more Update.
		Run("wait 0.1");
	}

	[Fact]
	public void ClearedLevelShowsItsPanelTheCashAndTheBanner()
	{
		PlayerPrefs.SetInt("CurrentCash", 100);
		End("FreeMode", 1, true);
		Assert.NotNull(Shown("levelCleared"));
		Assert.Null(Shown("AllLevelsCleared"));
		Assert.Null(Shown("crashed"));
		// 100 saved before and x 3100 shown after means this clear of FreeMode level 1 is expected
		// to add 3000.
		Assert.Equal("x 3100", Text("currentCash"));
		Assert.Contains("Ads: banner shows", output.ToString());
	}

	[Fact]
	public void TimesUpWinsOverClearedAndTheLastLevelsShowAllCleared()
	{
		End("FreeMode", 1, true, true);
		Assert.NotNull(Shown("timesUp"));
		Assert.Null(Shown("levelCleared"));
		// Times up is expected to pay nothing into the cash.
		Assert.Equal(0, Pref("CurrentCash"));
		// Host.Level builds 18 NormalMode tracks and 12 FreeMode tracks, so 18 and 12 are each
		// mode's last level, while NormalMode 12 is not.
		End("NormalMode", 18, true);
		Assert.NotNull(Shown("AllLevelsCleared"));
		End("FreeMode", 12, true);
		Assert.NotNull(Shown("AllLevelsCleared"));
		End("NormalMode", 12, true);
		Assert.NotNull(Shown("levelCleared"));
		End("NormalMode", 3, false);
		Assert.NotNull(Shown("crashed"));
	}

	[Fact]
	public void ClearPaysTheWinVehicleAndTimeBonusIntoTheCash()
	{
		PlayerPrefs.SetInt("SelectedVehicle", 2);
		PlayerPrefs.SetInt("CurrentCash", 50);
		GameConstantLocal.timer = 100.7f;
		End("NormalMode", 3, true);
		// The three bonuses add up, 6000 + 900 + 300 = 7200, and the saved cash becomes 50 + 7200
		// = 7250; vehicle 2 and the 100.7 s left are the inputs set for the vehicle and time
		// bonuses.
		Assert.Equal("6000", Text("winBonus"));
		Assert.Equal("900", Text("carHealthBonus"));
		Assert.Equal("300", Text("timeBonus"));
		Assert.Equal("7200", Text("total"));
		Assert.Equal(7250, Pref("CurrentCash"));
		Run("onClickMissionCross");
		Assert.Null(Shown("missionScreen"));
	}

	[Fact]
	public void SecondClearAsksForARatingThatOpensTheStorePage()
	{
		// The rating prompt is expected on the second clear, not the first, and never again once
		// the player says yes.
		End("FreeMode", 1, true);
		Assert.Null(Shown("rateUsScreen"));
		End("FreeMode", 1, true);
		Assert.NotNull(Shown("rateUsScreen"));
		Run("onClickRateUsYes");
		Assert.Null(Shown("rateUsScreen"));
		Assert.Contains("Device opens market://details?id=", output.ToString());
		End("FreeMode", 1, true);
		Assert.Null(Shown("rateUsScreen"));
	}

	[Fact]
	public void LaterAsksAgainOnTheThirdClearAfter()
	{
		// With RateUs at 1 this first clear asks; after Later the next two clears pass without the
		// prompt, the third brings it back, and answering leaves RateUs at 4.
		PlayerPrefs.SetInt("RateUs", 1);
		End("FreeMode", 1, true);
		Run("onClickRateUsLater");
		Assert.Null(Shown("rateUsScreen"));
		End("FreeMode", 1, true);
		End("FreeMode", 1, true);
		Assert.Null(Shown("rateUsScreen"));
		End("FreeMode", 1, true);
		Assert.NotNull(Shown("rateUsScreen"));
		Run("OnClickRateUS");
		Assert.Equal(4, Pref("RateUs"));
	}

	[Fact]
	public void NextAndRestartLoadTheLevelThroughTheLoadingBar()
	{
		End("FreeMode", 1, true);
		// 'wait 0.07' is round(2.1) = 2 frames; the stub's LoadSceneAsync progress grows 0.25 a
		// frame and stays at 0.9 or less until the scene loads, the window this InRange checks.
		Run("OnClickNext", "wait 0.07");
		Assert.Equal(2, GameConstantLocal.LevelId);
		Assert.NotNull(Shown("loadingScreen"));
		Assert.InRange(Script<GameOVer>().loadingBar.fillAmount, 0.2f, 0.9f);
		Assert.Contains("Ads: static interstitial shows", output.ToString());
		Run("wait 0.2");
		Assert.Equal("Level: 2", Text("levelNo"));
		End("FreeMode", 2, false);
		Run("OnClickRestart", "wait 0.3");
		Assert.Equal("Level: 2", Text("levelNo"));
	}

	[Fact]
	public void MenuGarageAndStoreLoadAfterTheFade()
	{
		// Each button is expected to keep the end screen for 1 s while it fades and to have loaded
		// its scene 1.2 s later; the store, scene 7, is reached from both OnClickStore and
		// LoadNextScene.
		foreach ((string button, int scene) in new[] { ("OnClickMainMenu", 1), ("OnClickGarage", 4), ("OnClickStore", 7), ("LoadNextScene", 7) })
		{
			End("FreeMode", 1, false);
			Run(button, "wait 1");
			Assert.Equal(6, SceneIndex);
			Run("wait 1.2");
			Assert.Equal(scene, SceneIndex);
		}
		Assert.Equal(6, GameConstantLocal.storeScene);
		End("FreeMode", 1, false);
		Run("OnClickSelectMode");
		Assert.Contains("Ads: video interstitial shows", output.ToString());
		Assert.True(Script<GameOVer>().buttonClick.isPlaying);
	}

	[Fact]
	public void WatchedRewardedVideoPaysOnce()
	{
		End("FreeMode", 1, false);
		// The stubbed ad service reports a rewarded video as watched at once, so the 2500 reward
		// is expected within the following 0.2 s.
		Run("onClickRewardedVideo", "wait 0.2");
		Assert.Equal(2500, Pref("CurrentCash"));
		Assert.Equal("Congrats!", Text("rewardTitle"));
		Assert.Equal("You Have Successfully Earned: 2500 Coins.", Text("rewardMessage"));
		Run("CloseReward");
		Assert.Null(Shown("reward"));
		Assert.Null(Shown("rewardedVideoButton"));
	}

	[Fact]
	public void NoRewardedVideoSaysSorry()
	{
		// With no video in the stub, its availability check comes back false, and the sorry
		// message is expected with no payment.
		AdsManagerKG.hasRewardedVideo = false;
		End("FreeMode", 1, false);
		Run("onClickRewardedVideo");
		Assert.Equal("Sorry!", Text("rewardTitle"));
		Assert.Equal("No Offers Currently Available", Text("rewardMessage"));
		Assert.Equal(0, Pref("CurrentCash"));
	}

	[Fact]
	public void LinksOpenTheirPagesAndTheLocalAdHides()
	{
		End("FreeMode", 1, false);
		Run("OnClickMoreGames", "OnFaceBook", "OnTweeter");
		Assert.Contains("Device opens market://search?q=pub:", output.ToString());
		Assert.Contains("Device opens https://www.facebook.com/", output.ToString());
		Assert.Contains("Device opens https://twitter.com/", output.ToString());
		GameObject ad = Script<GameOVer>().localAd;
		foreach (string button in new[] { "OnClickAd", "OnClickInstall", "OnCloseAd" })
		{
			// Each of the three buttons is expected to hide the ad, so it is reactivated before
			// each press.
			ad.SetActive(true);
			Run(button);
			Assert.False(ad.activeSelf);
		}
		Assert.Contains("Device opens market://details?id=" + GameConstantLocal.localAdId, output.ToString());
	}

	[Fact]
	public void IsAppInstalledAsksTheDevice()
	{
		End("FreeMode", 1, false);
		// Host's Press passes com.example.any as the string argument and prints the result because
		// the method is not void; the package is absent from the stub's list until this test adds
		// it.
		Run("IsAppInstalled com.example.any");
		Assert.Contains("IsAppInstalled returns False", output.ToString());
		AndroidJavaObject.installedPackages.Add("com.example.any");
		Assert.True(Script<GameOVer>().IsAppInstalled("com.example.any"));
	}

	[Fact]
	public void RemoveAdsButtonsHideOnceAdsAreRemoved()
	{
		End("FreeMode", 1, false);
		Assert.NotNull(Shown("removeAds"));
		PlayerPrefs.SetInt("Ads", 1);
		// The removeAds buttons are expected to follow the Ads pref within three frames of it
		// changing, not only when the screen opens.
		Run("wait 0.1");
		Assert.Null(Shown("removeAds"));
		Assert.Null(Shown("removeAds_summary"));
	}
}
