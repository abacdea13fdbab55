using UnityEngine;
using Xunit;

/// <summary>Plays level 1 from the start with the player's touches: map, level 1, Play, squash the bugs, the results.</summary>
public class GameLevelTests
{
	[Fact]
	public void Level1IsWonByTappingTheBugs()
	{
		Boot.Start();
		Assert.True(Boot.Until(() => Application.loadedLevelName == "MainMenu"));
		Boot.Frames(3);
		Boot.Do("tap Play");
		Boot.Frames(1);
		Boot.Do("tap Level 1");
		Boot.Frames(1);
		Boot.Do("tap Play");
		Assert.True(Boot.Until(() => Application.loadedLevelName == "Game" && Boot.Find("ObjectiveCounter") != null));
		Assert.Equal("8", Boot.Find("ObjectiveCounter").GetComponent<UILabel>().text);
		Assert.Equal("Game", MusicController.Instance.music.name);

		// Squash each bug as it comes, until the results popup shows.
		Assert.True(Boot.Until(() =>
		{
			if (Boot.Find("SmallBug(Clone)") != null) Boot.Do("tap SmallBug(Clone)");
			return Boot.Find("WinLosePopup") != null;
		}, 60));
		Assert.True(Objective.Completed);
		Assert.NotNull(Boot.Find("WinScore"));
		Assert.Equal(3, LevelController.Instance.starsCount);
		Assert.True(LevelsSettings.Instance.GetScore(1) >= 800);

		Boot.Frames(5);
		Boot.Do("tap Continue");
		Boot.Frames(2);
		Boot.Do("tap Continue");
		Assert.True(Boot.Until(() => Application.loadedLevelName == "MainMenu" && Boot.Find("Level 2") != null));
		Assert.Equal(3, LevelsSettings.Instance.GetStarsCount(1));
	}
}
