using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from the main menu as the start loads it, with the statics,
/// PlayerPrefs, time scale and stand-ins reset; what the start prints is kept in output.</summary>
public abstract class SceneTest
{
	protected readonly StringWriter output = new StringWriter();

	protected SceneTest()
	{
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1f;
		GameConstantLocal.LevelId = 1;
		GameConstantLocal.gameMode = "FreeMode";
		GameConstantLocal.timer = 0;
		GameConstantLocal.isEnd = GameConstantLocal.timesUp = GameConstantLocal.LevelCleared = GameConstantLocal.Crashed = false;
		AdsManagerKG.hasRewardedVideo = true;
		AdsManagerKG.rewardedVideoCallBackReturned = AdsManagerKG.rewardedVideoCompleted = false;
		AndroidJavaObject.installedPackages.Clear();
		System.Console.SetOut(output);
		Host.Start(null);
	}

	protected static void Run(params string[] commands)
	{
		foreach (string c in commands)
			Host.Command(c);
	}

	protected static int SceneIndex => SceneManager.GetActiveScene().buildIndex;

	protected static T Script<T>() where T : Object => Object.FindObjectsOfType<T>(true).Single();

	/// <summary>The active object of that name, or null.</summary>
	protected static GameObject Shown(string name) => GameObject.Find(name);

	protected static string Text(string name) => Shown(name)?.GetComponent<UnityEngine.UI.Text>().text;
	protected static int Pref(string key) => PlayerPrefs.GetInt(key);
}
