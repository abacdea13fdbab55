using UnityEngine;

/// <summary>
/// The plate's slot for a shield: it also shows the shield's cover on the plate, and over the
/// food for shields that have a top cover.
/// </summary>
public class PlatePowerUpSlot : PowerUpSlot
{
	public UITexture cover;
	public UITexture coverTop;

	public void Set(Texture cover, GameObject shield)
	{
		Set(cover, null, shield);
	}

	public void Set(Texture cover, Texture coverTop, GameObject shield)
	{
		ShowCover(this.cover, cover);
		ShowCover(this.coverTop, coverTop);
		base.Set(shield.name, shield);
	}

	public override void Reset()
	{
		base.Reset();
		ShowCover(cover, null);
		ShowCover(coverTop, null);
	}

	static void ShowCover(UITexture widget, Texture texture)
	{
		if (widget != null)
		{
			widget.mainTexture = texture;
			widget.enabled = texture != null;
		}
	}
}
