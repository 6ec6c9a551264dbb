/*
 * Static values shared across scenes: GamePlay resets and sets the level, mode, timer and end
 * flags, and GameOVer reads them to pick its panel and bonuses.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameConstantLocal : MonoBehaviour {

	public static int LevelId = 1;
	public static string gameMode = "FreeMode";
	public static int storeScene;
	public static bool isEnd;

	public static float timer;
	public static bool timesUp;
	public static bool LevelCleared;
	public static bool Crashed;
	public static int life;

	public static int CoinsCount;
	public static bool showLocalAd;
	public static string localAdId = "com.koolgames.bottle.shoot.android";


}
