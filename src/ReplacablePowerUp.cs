using UnityEngine;

/// <summary>
/// A finger effect power-up (GodFinger, ThunderFinger): it takes the place of the one in use, which
/// AvailabilityController destroys, and DestroyReplacable ends it.
/// </summary>
public class ReplacablePowerUp : PowerUpObject
{
	public AudioClip powerUpSound;

	protected override void Awake()
	{
		base.Awake();
		if (AvailabilityController.Instance != null)
		{
			AvailabilityController.Instance.UseReplacable(gameObject);
		}
	}

	public void DestroyReplacable()
	{
		if (AvailabilityController.Instance != null)
		{
			AvailabilityController.Instance.Reset(Helper.GetPowerUpName(name));
		}
		Destroy(gameObject);
	}
}
