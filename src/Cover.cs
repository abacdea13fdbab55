/*
 * Places, rotates, fades and scales a cover sprite from a CoverData record, and answers taps with
 * a finger-tap splash and sound.
 */
using UnityEngine;

public class Cover : PauseBehaviour
{
	public bool closed;

	public override void OnTapUnpaused()
	{
		base.OnTapUnpaused();
		SplashGenerator.Instance.SpawnFingerTap(touchPosition);
		Audio.SoundManager.Singleton.PlaySoundAndForget("FingerTap");
	}
	
	public void Setup(CoverData data)
	{
		if(data.absolute)
		{
			float x = 0f;
			float y = 0f;

			// Anchors give x and y as screen percentages for Helper.PointOnScreen. Any name not
			// listed keeps 0, 0.
			switch(data.anchor)
			{
				case "middle":
				{
					x = 50f;
					y = 50f;
					break;
				}
				case "top":
				{
					x = 50f;
					y = 100f;
					break;
				}
				case "bottom":
				{
					x = 50f;
					break;
				}
				case "left":
				{
					y = 50f;
					break;
				}
				case "right":
				{
					x = 100f;
					y = 50f;
					break;
				}
				case "topleft":
				{
					y = 100f;
					break;
				}
				case "topright":
				{
					x = 100f;
					y = 100f;
					break;
				}
				case "bottomright":
				{
					x = 100f;
					break;
				}
			}
			transform.position = data.position + Helper.PointOnScreen(x, y, 1f);
		}
		else
		{
			// Without absolute, data.position itself is read as those percentages.
			transform.position = Helper.PointOnScreen(data.position.x, data.position.y, 1.1f);
		}

		if(data.absoluteAngle)
		{
			transform.rotation = Quaternion.Euler(0, 0, data.angle);
		}
		else
		{
			// A relative angle is the current z angle, plus the signed angle toward data.view,
			// plus data.angle.
			transform.rotation = Quaternion.Euler(0, 0, transform.eulerAngles.z + Helper.AngleWithSignBetween(transform, data.view) + data.angle);
		}

		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		
		Color color = sprite.color;
		color.a = data.alpha;
		sprite.color = color;

		// At data.scale 1 this makes the sprite 384 units tall; for example, a sprite 128 high
		// gets a scale of 3.
		float s = data.scale * (384 / sprite.sprite.bounds.size.y);

		transform.localScale = new Vector3(
			s,
			s,
			1f);

		if(data.top)
		{
			sprite.sortingLayerName = "Top Effects";
			sprite.sortingOrder = 0;
		}
		else
		{
			GetComponent<UIWidget>().depth = -2;
		}
	}
}
