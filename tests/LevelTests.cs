/*
 * Plays levels of scene 5 through text commands: play sets the mode and level and loads the scene,
 * coin, finish and crash stand in for the car's collisions, and wait runs frames. Each test then
 * checks what the level shows, GameConstantLocal's timer and flags, the unlock prefs and the scene
 * that follows. Time limits, coin targets and cash sums are checked as numbers, and the stub's
 * time scale makes paused time stand still.
 */
using RGSK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The level, scene 5, as the start builds it.</summary>
public class LevelTests : SceneTest
{
	[Fact]
	public void FreeModeLevelShowsItsTrackCoinTargetAndTime()
	{
		// The target of 33 is Host.Coins[3], the fourth track's coin count; only that FreeMode
		// track is expected active, with the NormalMode finish collider hidden.
		Run("play FreeMode 4", "wait 1");
		Assert.Equal("Level: 4", Text("levelNo"));
		Assert.Equal("Find and Collect 33 Coins to clear the level.", Text("levelDetails"));
		Assert.Equal("0 / 33", Text("coinsDisplay"));
		Assert.Equal(250f, GameConstantLocal.timer);
		Assert.NotNull(Shown("FreeModeTrack4"));
		Assert.Null(Shown("FreeModeTrack3"));
		Assert.NotNull(Shown("enviornmentFreeMode"));
		Assert.NotNull(Shown("timeBar"));
		Assert.Null(Shown("colliderNormalMode"));
	}

	[Fact]
	public void NormalModeLevelShowsItsTrackFinishAndTime()
	{
		Run("play NormalMode 3", "wait 1");
		Assert.Equal("Level: 3", Text("levelNo"));
		Assert.Equal("Reach the finish point to clear the level.", Text("levelDetails"));
		Assert.Equal(480f, GameConstantLocal.timer);
		Assert.NotNull(Shown("NormalModeTrack3"));
		Assert.NotNull(Shown("colliderNormalMode"));
		Assert.NotNull(Shown("timeBar"));
		Assert.Null(Shown("coinsToDisplay"));
	}

	[Fact]
	public void RaceStartsAfterTheCountdownAndTheLevelFadesInFromWhite()
	{
		// The stub RaceManager waits its 3 s countdown from Start; until then isEnd is expected
		// true and the timer held at 120, and after 0.1 + 2 + 1.5 = 3.6 s the race is running and
		// the timer has begun to fall.
		Run("play FreeMode 1", "wait 0.1");
		Image fade = Script<GamePlay>().screenFade;
		Assert.True(fade.color.a > 0.5f);
		Run("wait 2");
		Assert.True(fade.color.a <= 0f);
		Assert.True(GameConstantLocal.isEnd);
		Assert.Equal(120f, GameConstantLocal.timer);
		Run("wait 1.5");
		Assert.False(GameConstantLocal.isEnd);
		Assert.Equal(RaceManager.RaceState.Racing, RaceManager.instance._raceState);
		Assert.True(GameConstantLocal.timer < 120f);
	}

	[Fact]
	public void OnlyThePlayerCarPicksUpSpinningCoins()
	{
		Run("play FreeMode 1", "wait 4");
		CoinHandler coin = Object.FindObjectsOfType<CoinHandler>()[0];
		float turned = coin.transform.GetChild(0).eulerAngles.y;
		// Host.Coin with a tag other than PlayerCar makes a new car with that tag; the coin is
		// expected to ignore it yet keep spinning, its model's y angle still growing.
		Run("coin Rival");
		Assert.Equal("0 / 6", Text("coinsDisplay"));
		Assert.True(coin);
		Assert.True(coin.transform.GetChild(0).eulerAngles.y > turned);
		// With no tag, Host.Coin uses PlayerCar, the tag Host.Level gives the car's body collider;
		// the coin is then destroyed, the count rises, and the stub's Instantiate names the
		// particle copy particals(Clone), expected gone within 3 s.
		Run("coin");
		Assert.False(coin);
		Assert.Equal("1 / 6", Text("coinsDisplay"));
		Assert.NotNull(Shown("particals(Clone)"));
		Run("wait 3");
		Assert.Null(Shown("particals(Clone)"));
	}

	[Fact]
	public void TimesUpIsRaisedAfterZeroButNotInTheFirstFiveSeconds()
	{
		Run("play FreeMode 1", "wait 3.5");
		GameConstantLocal.timer = 0.05f;
		// After 3.5 + 0.5 = 4 s the timer is at or below 0 yet times up is not raised; by 5.5 s it
		// is, past the first five seconds.
		Run("wait 0.5");
		Assert.True(GameConstantLocal.timer <= 0);
		Assert.False(GameConstantLocal.timesUp);
		Run("wait 1.5");
		Assert.True(GameConstantLocal.timesUp);
		Assert.True(GameConstantLocal.isEnd);
		Assert.False(Script<Timer>().timeText.GetComponent<Animator>().enabled);
		Assert.Equal("00:00", Script<Timer>().timeText.text);
	}

	[Fact]
	public void TimerShowsMinutesAndSecondsAndTurnsRedAtTenSeconds()
	{
		Run("play FreeMode 1", "wait 4");
		Text time = Script<Timer>().timeText;
		// 75.5 s reads 01:15. 'wait 0.03' is round(0.9) = 1 frame of 1/30 s, so counting down from
		// 10.05 one frame leaves about 10.017, still white, and the next about 9.983, shown as
		// 00:09 and turned red.
		GameConstantLocal.timer = 75.5f;
		Run("wait 0.1");
		Assert.Equal("01:15", time.text);
		GameConstantLocal.timer = 10.05f;
		Run("wait 0.03");
		Assert.Equal(Color.white, time.color);
		Assert.False(time.GetComponent<Animator>().enabled);
		Run("wait 0.03");
		Assert.Equal("00:09", time.text);
		Assert.Equal(Color.red, time.color);
		Assert.True(time.GetComponent<Animator>().enabled);
	}

	[Fact]
	public void FreeModeEndsOnTheCoinTargetOrWhenTimeIsUp()
	{
		// Level 1's target is Host.Coins[0] = 6, so the sixth coin clears it; the end screen is
		// expected between 1 and 3 s later, with FreeLevel raised to 1.
		Run("play FreeMode 1", "wait 4", "coin", "coin", "coin", "coin", "coin", "coin", "wait 1");
		Assert.Equal(5, SceneIndex);
		Run("wait 2");
		Assert.Equal(6, SceneIndex);
		Assert.True(GameConstantLocal.LevelCleared);
		Assert.Equal(1, Pref("FreeLevel"));
		Assert.Contains("Ads: video interstitial shows", output.ToString());
		// On FreeMode 2, time running out is expected to end the level without raising FreeLevel.
		Run("play FreeMode 2", "wait 6");
		GameConstantLocal.timer = 0.5f;
		Run("wait 3.5");
		Assert.Equal(6, SceneIndex);
		Assert.True(GameConstantLocal.timesUp);
		Assert.Equal(1, Pref("FreeLevel"));
	}

	[Fact]
	public void TimesUpWinsOverTheCoinTarget()
	{
		Run("play FreeMode 1", "wait 4", "coin", "coin", "coin", "coin", "coin");
		// Times up is set before the sixth coin, so reaching the target is expected not to clear
		// the level.
		GameConstantLocal.timesUp = true;
		Run("coin", "wait 3");
		Assert.Equal(6, SceneIndex);
		Assert.False(GameConstantLocal.LevelCleared);
		Assert.Equal(0, Pref("FreeLevel"));
	}

	[Fact]
	public void NormalModeFinishUnlocksTheNextLevel()
	{
		// Host's finish sets LevelCleared only while colliderNormalMode is active, which holds in
		// NormalMode.
		Run("play NormalMode 1", "wait 4", "finish", "wait 3");
		Assert.Equal(6, SceneIndex);
		Assert.Equal(1, Pref("NormalLevel"));
	}

	[Fact]
	public void OnlyTheLevelAfterTheHighestBelowTheLastUnlocks()
	{
		// An unlock is expected only for the level just above the highest unlocked and below the
		// last: level 3 with NormalLevel at 0 leaves it, as do the last levels 18 and 12 with 17
		// and 11 unlocked. CoinsCount 90 is FreeMode 12's target, Host.Coins[11].
		Run("play NormalMode 3", "wait 4", "finish", "wait 3");
		Assert.Equal(6, SceneIndex);
		Assert.Equal(0, Pref("NormalLevel"));
		PlayerPrefs.SetInt("NormalLevel", 17);
		Run("play NormalMode 18", "wait 4", "finish", "wait 3");
		Assert.Equal(6, SceneIndex);
		Assert.Equal(17, Pref("NormalLevel"));
		PlayerPrefs.SetInt("FreeLevel", 11);
		Run("play FreeMode 12", "wait 4");
		GameConstantLocal.CoinsCount = 90;
		Run("wait 3");
		Assert.Equal(6, SceneIndex);
		Assert.Equal(11, Pref("FreeLevel"));
	}

	[Fact]
	public void FirstCrashRevivesFreeThenTheLevelEndsWithoutTheCash()
	{
		PlayerPrefs.SetInt("CurrentCash", 1500);
		Run("play NormalMode 3", "wait 4");
		Transform car = GameObject.FindGameObjectWithTag("Player").transform;
		// The car is moved off the origin, where the stub PlayerControl recorded its checkpoint at
		// Start, so a respawn shows as x back at 0.
		car.position = new Vector3(5, 0, 5);
		Run("crash", "wait 3");
		Assert.Equal("Reload form last check point for free.", Text("reviveStatement"));
		Assert.NotNull(Shown("reviveButton"));
		Assert.Null(Shown("watchVideo"));
		// The revive screen is expected to stop the game with time scale 0; the timer falls again
		// only after reviving.
		Assert.Equal(0f, Time.timeScale);
		float left = GameConstantLocal.timer;
		Run("wait 1", "Revived");
		Assert.Null(Shown("ReviveScreen"));
		Assert.Equal(0f, car.position.x);
		Run("wait 1");
		Assert.True(GameConstantLocal.timer < left);
		// A second crash with cash of exactly 1500 is expected to end the level with nothing
		// spent.
		Run("crash", "wait 3");
		Assert.Equal(6, SceneIndex);
		Assert.Equal(1500, Pref("CurrentCash"));
	}

	[Fact]
	public void LaterCrashesReviveForCashOverFifteenHundredOrEnd()
	{
		PlayerPrefs.SetInt("CurrentCash", 3002);
		// 3002 covers one paid revive: Revived spends 1500, leaving 1502, and the next crash still
		// offers the screen; RevivedCross declines and the level ends with 1502 kept.
		Run("play NormalMode 3", "wait 4", "crash", "wait 3", "Revived", "crash", "wait 3");
		Assert.Equal("Reload form last check point by spending 1500 coins.", Text("reviveStatement"));
		Assert.NotNull(Shown("watchVideo"));
		Assert.Null(Shown("reviveButton"));
		Assert.Equal(3002, Pref("CurrentCash"));
		Run("Revived", "crash", "wait 3");
		Assert.Equal(1502, Pref("CurrentCash"));
		Assert.NotNull(Shown("ReviveScreen"));
		Run("RevivedCross", "wait 1");
		Assert.Equal(6, SceneIndex);
		Assert.Equal(1502, Pref("CurrentCash"));
	}

	[Fact]
	public void PauseRestartExitAndNext()
	{
		// The stub Engine's deltaTime is the frame length times the time scale, so once
		// PauseResume zeroes the scale a 1 s wait adds no time and the timer is unchanged.
		Run("play FreeMode 1", "wait 4", "PauseResume");
		Assert.Equal(RaceManager.RaceState.Paused, RaceManager.instance._raceState);
		float left = GameConstantLocal.timer;
		Run("wait 1");
		Assert.Equal(left, GameConstantLocal.timer);
		Run("PauseResume");
		Assert.Equal(1f, Time.timeScale);
		GamePlay before = Script<GamePlay>();
		// Restart is pressed while paused and is expected to put the time scale back to 1 and load
		// a new GamePlay.
		Run("PauseResume", "Restart");
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("Ads: static interstitial shows", output.ToString());
		Run("wait 1");
		Assert.Equal(5, SceneIndex);
		Assert.NotSame(before, Script<GamePlay>());
		Run("Exit", "wait 1");
		Assert.Equal(1, SceneIndex);
		// MenuSound outlives the loads because Host.Start gave it to DontDestroyOnLoad, and the
		// menu is expected to be playing it.
		Assert.True(Shown("MenuSound").GetComponent<AudioSource>().isPlaying);
		Run("play FreeMode 1", "wait 1", "OnClickNext");
		Assert.Equal(2, SceneIndex);
	}
}
