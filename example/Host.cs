// The host's part, what the engine and the game's scene files would do: it builds each scene's
// objects with the scripts of src/ on them, runs the frames and turns typed commands into the
// button presses and touches that a player makes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
	public const float FrameLength = 1f / 30f;

	/// <summary>The coins that each FreeMode track holds, level 1 first: the target of its level.</summary>
	static readonly int[] Coins = { 6, 15, 16, 33, 17, 41, 42, 40, 65, 80, 74, 90 };

	static Host() { SceneManager.sceneLoaded += Build; }

	/// <summary>Keeps the menu's music across loads and loads the main menu.</summary>
	public static void Start(string playerName)
	{
		if (playerName != null)
			PlayerPrefs.SetString("PlayerName", playerName);
		if (!GameObject.Find("MenuSound"))
			Object.DontDestroyOnLoad(Part<AudioSource>("MenuSound").gameObject);
		SceneManager.LoadScene(1);
		Engine.Frame(FrameLength);
	}

	public static void Command(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		if (w[0] == "wait")
		{
			for (int i = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / FrameLength); i > 0; i--)
				Engine.Frame(FrameLength);
		}
		else
		{
			if (w[0] == "play")
			{
				// what the level select does
				GameConstantLocal.gameMode = w[1];
				GameConstantLocal.LevelId = int.Parse(w[2]);
				SceneManager.LoadScene(5);
			}
			else if (w[0] == "coin")
				Coin(w.Length > 1 ? w[1] : "PlayerCar");
			else if (w[0] == "finish" && GameObject.Find("colliderNormalMode"))
				GameConstantLocal.LevelCleared = true;
			else if (w[0] == "crash")
				GameConstantLocal.Crashed = true;
			else
				Press(w);
			Engine.Frame(FrameLength);
		}
		Console.WriteLine(Screen());
	}

	/// <summary>The car tagged tag drives into the next coin of the active track.</summary>
	static void Coin(string tag)
	{
		CoinHandler coin = Object.FindObjectsOfType<CoinHandler>().FirstOrDefault();
		if (!coin)
		{
			Console.WriteLine("No coin here");
			return;
		}
		GameObject car = GameObject.FindGameObjectWithTag(tag) ?? new GameObject(tag) { tag = tag };
		Collider body = car.GetComponent<Collider>() ?? car.AddComponent<Collider>();
		coin.gameObject.SendMessage("OnTriggerEnter", body);
	}

	/// <summary>Presses the button bound to that public method; a value after it is passed to it.</summary>
	static void Press(string[] w)
	{
		foreach (MonoBehaviour s in Object.FindObjectsOfType<MonoBehaviour>())
		{
			MethodInfo m = s.GetType().GetMethod(w[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (m == null || m.GetParameters().Length != w.Length - 1)
				continue;
			object result = m.Invoke(s, w.Skip(1).ToArray<object>());
			if (m.ReturnType != typeof(void))
				Console.WriteLine(w[0] + " returns " + result);
			return;
		}
		Console.WriteLine("No button here calls " + w[0]);
	}

	/// <summary>The scene's index, its active panels and buttons (with their active parts), its texts.</summary>
	public static string Screen()
	{
		List<string> shown = new List<string> { "scene " + SceneManager.GetActiveScene().buildIndex };
		foreach (MonoBehaviour s in Object.FindObjectsOfType<MonoBehaviour>(true))
			foreach (FieldInfo f in s.GetType().GetFields())
				if (f.GetValue(s) is GameObject g && g.activeInHierarchy)
					shown.Add(g.name + (g.transform.childCount > 0 ? "(" + Parts(g.transform) + ")" : ""));
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
			if (t.gameObject.name.EndsWith("(Clone)"))
				shown.Add(t.gameObject.name);
		foreach (Text t in Object.FindObjectsOfType<Text>())
			if (t.text != "" && t.color.a > 0)
				shown.Add(t.gameObject.name + " \"" + t.text.Replace("\n", "\\n") + "\"" + (t.color.Equals(Color.white) ? "" : " " + t.color));
		return string.Join(" | ", shown);
	}

	static int Parts(Transform t)
	{
		return Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf).Sum(c => 1 + Parts(c));
	}

	static void Build(Scene scene)
	{
		if (scene.buildIndex == 1)
			MainMenu();
		else if (scene.buildIndex == 5)
			Level();
		else if (scene.buildIndex == 6)
			EndScreen();
	}

	static void MainMenu()
	{
		StoryController story = Wire(Part<StoryController>("story"), "challengeRivalBtn", "startGameBtn", "hand", "logo");
		story.fadeSpeed = 1;
		Nest(story.gameObject, story.textLine.gameObject, story.logo, story.challengeRivalBtn, story.startGameBtn);
		story.logo.AddComponent<Image>();
		story.logo.AddComponent<Animator>();
		for (int i = 1; i <= 6; i++)
		{
			Nest(Nest(story.map, Part<Transform>("town" + i, false).gameObject), Part<Transform>("marker" + i, false).gameObject);
			Nest(story.races, Part<Transform>("race" + i, false).gameObject);
		}

		OtherGames other = Wire(Part<OtherGames>("otherGamesButton"));
		Nest(other.gameObject, Part<Image>("icon").gameObject);
		other.otherGamesData = Enumerable.Range(1, 3).Select(i => new GamesData
			{ name = "Game " + i, link = "com.example.game" + i, icon = new Sprite { name = "icon" + i } }).ToArray();
	}

	static void Level()
	{
		GamePlay play = Wire(Part<GamePlay>("GamePlay"), "enviornmentFreeMode", "colliderNormalMode", "ReviveScreen", "timeBar", "coinsToDisplay");
		Nest(play.ReviveScreen, play.reviveStatement.gameObject, play.watchVideo, play.reviveButton);
		Nest(play.coinsToDisplay, play.coinsDisplay.gameObject);
		play.screenFade.color = new Color(1, 1, 1, 0);
		Timer timer = Wire(play.timeBar.AddComponent<Timer>());
		Nest(play.timeBar, timer.timeText.gameObject);
		timer.timeText.gameObject.AddComponent<Animator>();

		// a prefab: kept out of the level under an inactive holder
		GameObject particals = Nest(Part<Transform>("Prefabs", false).gameObject, new GameObject("particals"));
		for (int level = 1; level <= 12; level++)
		{
			GameObject track = Nest(play.FreeModeTracks, Part<Transform>("FreeModeTrack" + level, false).gameObject);
			for (int i = 0; i < Coins[level - 1]; i++)
			{
				CoinHandler coin = Nest(track, new GameObject("coin")).AddComponent<CoinHandler>();
				coin.particals = particals;
				coin.y = 90;
				coin.transform.position = new Vector3(10 * i, 0, 100 * level);
				Nest(coin.gameObject, new GameObject("coinModel"));
			}
		}
		for (int level = 1; level <= 18; level++)
			Nest(play.NormalModeTracks, Part<Transform>("NormalModeTrack" + level, false).gameObject);

		Part<RGSK.RaceManager>("RaceManager");
		GameObject car = Part<RGSK.PlayerControl>("car").gameObject;
		car.tag = "Player";
		Nest(car, Part<Collider>("carBody").gameObject).tag = "PlayerCar";
	}

	static void EndScreen()
	{
		GameOVer over = Wire(Part<GameOVer>("GameOVer"), "timesUp", "levelCleared", "crashed", "AllLevelsCleared",
			"rateUsScreen", "missionScreen", "loadingScreen", "localAd", "reward");
		over.screenFade.color = new Color(1, 1, 1, 0);
		over.loadingBar.fillAmount = 0;
		Nest(over.loadingScreen, over.loadingBar.gameObject);
		GameObject box = Nest(over.reward, new GameObject("rewardBox"));
		Nest(box, Part<Text>("rewardTitle").gameObject, Part<Text>("rewardMessage").gameObject);
	}

	/// <summary>A new object named name with a T on it.</summary>
	static T Part<T>(string name, bool active = true) where T : Component, new()
	{
		GameObject g = new GameObject(name);
		g.SetActive(active);
		return g.GetComponent<T>() ?? g.AddComponent<T>();
	}

	/// <summary>Gives each panel, button, text, image and sound that a public field of the script names
	/// an object of its own, named after the field; those named in inactive start hidden.</summary>
	static T Wire<T>(T script, params string[] inactive) where T : MonoBehaviour
	{
		// the menu's music is not the scene's: GamePlay finds it at Start
		foreach (FieldInfo f in typeof(T).GetFields().Where(f => f.Name != "menuSound"))
		{
			bool active = !inactive.Contains(f.Name);
			object part = f.FieldType == typeof(GameObject) ? Part<Transform>(f.Name, active).gameObject
				: f.FieldType == typeof(Text) ? Part<Text>(f.Name, active)
				: f.FieldType == typeof(Image) ? Part<Image>(f.Name, active)
				: f.FieldType == typeof(AudioSource) ? Part<AudioSource>(f.Name, active) : null;
			if (part != null)
				f.SetValue(script, part);
		}
		return script;
	}

	static GameObject Nest(GameObject parent, params GameObject[] children)
	{
		foreach (GameObject c in children)
			c.transform.parent = parent.transform;
		return children[0];
	}
}
