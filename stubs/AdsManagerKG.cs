// Stand-in for the ad service: each call prints the ad it would show or hide; a rewarded video, while
// the stand-in has one, is reported watched to the end. No ad network is reached.
using UnityEngine;

public class AdsManagerKG
{
	public static bool rewardedVideoAvailability, rewardedVideoCallBackReturned, rewardedVideoCompleted;

	/// <summary>Whether the stand-in has a rewarded video to show; only a test turns it off.</summary>
	public static bool hasRewardedVideo = true;

	public static void ShowBanner() { Debug.Log("Ads: banner shows"); }
	public static void HideBanner() { Debug.Log("Ads: banner hides"); }
	public static void ShowStaticInterstitial() { Debug.Log("Ads: static interstitial shows"); }
	public static void ShowVideoInterstitial() { Debug.Log("Ads: video interstitial shows"); }
	public static void CheckRewardedVideoInterstitialAvailablity() { rewardedVideoAvailability = hasRewardedVideo; }

	public static void ShowRewardedVideoInterstitial()
	{
		Debug.Log("Ads: rewarded video shows, watched to the end");
		rewardedVideoCallBackReturned = true;
		rewardedVideoCompleted = true;
	}
}
