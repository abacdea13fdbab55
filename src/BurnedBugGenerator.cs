using UnityEngine;

/// <summary>
/// Leaves the burned body of a bug killed by napalm or by an electric shield where it died, turned
/// and scaled as the bug was; the body fades out after lifeTime.
/// </summary>
public class BurnedBugGenerator : MonoBehaviour
{
	public static BurnedBugGenerator Instance { get; private set; }

	// Object with a SpriteRenderer that shows the burned sprite.
	public GameObject burnedBug;
	// Spark effect added on an electric death; may be empty.
	public GameObject electricEffect;
	public float lifeTime = 2f;
	public float fadeDuration = 0.5f;

	void Awake()
	{
		Instance = this;
	}

	public void AfterNapalm(Sprite burnedSprite, Transform t, string sortingLayerName)
	{
		Generate(burnedSprite, t).sortingLayerName = sortingLayerName;
	}

	public void OnElectricShieldCollide(Sprite burnedSprite, Transform t)
	{
		Generate(burnedSprite, t);
		if (electricEffect != null)
		{
			Instantiate(electricEffect, t.position, Quaternion.identity);
		}
	}

	private SpriteRenderer Generate(Sprite burnedSprite, Transform t)
	{
		GameObject body = Instantiate(burnedBug, t.position, t.rotation) as GameObject;
		body.transform.localScale = t.lossyScale;
		SpriteRenderer spriteRenderer = body.GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = burnedSprite;

		TweenAlpha fade = TweenAlpha.Begin(body, fadeDuration, 0f);
		fade.delay = lifeTime;
		fade.SetOnFinished(() => Destroy(body));
		return spriteRenderer;
	}
}
