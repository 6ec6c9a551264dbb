/*
 * Tests of the main menu scene drive the game with Host commands and then check its scripts'
 * fields and which objects are active. SceneTest's constructor resets the statics and starts the
 * host before each test. Timed "wait" commands advance play so that animations and timed steps can
 * finish.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu, scene 1, as the start builds it.</summary>
public class MenuTests : SceneTest
{
	/// <summary>
	/// Counts only the active direct children of g.
	/// </summary>
	static int Parts(GameObject g) => Enumerable.Range(0, g.transform.childCount).Count(i => g.transform.GetChild(i).gameObject.activeSelf);

	[Fact]
	public void StoryShowsItsCaptionsInOrderThenTheButtonsAndClosesItself()
	{
		// Restarts with the name "Sam" so that it appears in the first caption, whereas the base
		// start with null yields "Welcome ! ...".
		Host.Start("Sam");
		StoryController story = Script<StoryController>();
		List<string> captions = new List<string>();
		// 66 half-second waits cover 33 seconds, and a caption is recorded only when it differs
		// from the last one recorded.
		for (int i = 0; i < 66; i++)
		{
			Run("wait 0.5");
			// On an empty list the text is compared with "", so blank text is never recorded.
			if (story.textLine.text != (captions.LastOrDefault() ?? ""))
				captions.Add(story.textLine.text);
		}
		Assert.Equal(new[] { "Welcome Sam! to the world of Racing. ",
			"Fasten your seat belt racer you are about to enter Himalayan city.", "The city is divided in to six towns.",
			"Each town is in control of one of your Rivals.", "Win Races!\nCreate some Noise!", "Get noticed by your Rivals!",
			"Challenge them to Claim Ultimate Victory" }, captions);
		Assert.Equal(6, Parts(story.map));
		Assert.All(Enumerable.Range(0, 6), i => Assert.True(story.map.transform.GetChild(i).GetChild(0).gameObject.activeSelf));
		Assert.Equal(6, Parts(story.races));
		Assert.True(story.logo.GetComponent<Animator>().GetBool("End"));
		Assert.NotNull(Shown("challengeRivalBtn"));
		Assert.NotNull(Shown("startGameBtn"));
		Assert.Null(Shown("hand"));
		Run("wait 8");
		Assert.False(story.gameObject.activeSelf);
		Assert.NotNull(Shown("hand"));
	}

	[Fact]
	public void ButtonsFadeTheCaptionAndStartRaceStopsTheStory()
	{
		StoryController story = Script<StoryController>();
		Run("wait 2.5");
		Assert.Equal("Welcome ! to the world of Racing. ", story.textLine.text);
		// The faster fade lets each click settle within its 0.3-second wait.
		story.fadeSpeed = 5;
		Run("OnClickFadeOut", "wait 0.3");
		Assert.True(story.textLine.color.a <= 0);
		Run("OnClickFadeIn", "wait 0.3");
		Assert.True(story.textLine.color.a >= 1);
		Run("OnClickStartRace", "wait 30");
		Assert.True(story.buttonClick.isPlaying);
		Assert.False(story.gameObject.activeSelf);
		Assert.NotNull(Shown("hand"));
		Assert.Equal(0, Parts(story.map));
		Assert.False(story.startGameBtn.activeSelf);
	}

	[Fact]
	public void OtherGamesOpensEachGameInTurnAndWraps()
	{
		OtherGames other = Script<OtherGames>();
		Run("wait 0.1");
		Image icon = other.transform.GetChild(0).GetComponent<Image>();
		Assert.Same(other.otherGamesData[0].icon, icon.sprite);
		// Opening game n must show the icon of game (n + 1) % 3, so opening 2 shows icon 0, and
		// the last 0 proves the wrap.
		foreach (int game in new[] { 0, 1, 2, 0 })
		{
			// Clears the captured console so that StartsWith checks only this click's output.
			output.GetStringBuilder().Clear();
			Run("otherGames");
			Assert.StartsWith("Device opens market://details?id=" + other.otherGamesData[game].link, output.ToString());
			Assert.Same(other.otherGamesData[(game + 1) % 3].icon, icon.sprite);
		}
	}
}
