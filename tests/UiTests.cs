using UnityEngine;
using Xunit;

/// <summary>The NGUI stand-in under the game's own classes (issue 4).</summary>
public class UiTests
{
	// Splash fades itself out with TweenAlpha.Begin(...).SetOnFinished(Disable); OnDisable restores the alpha.
	[Fact]
	public void SplashTweenFinishesAndCallsBack()
	{
		Boot.Fresh();
		GameObject go = new GameObject("Splash");
		SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
		go.AddComponent<Splash>();
		Boot.Frames(0.25f);
		Assert.True(go.activeSelf);
		Assert.InRange(sprite.color.a, 0.2f, 0.8f);
		Boot.Frames(0.4f);
		Assert.False(go.activeSelf);
		Assert.Equal(1f, sprite.color.a);
	}
}
