/*
 * Freeze power-up object. On creation it stretches to fill the screen, switches the food collider
 * off, plays its sound, raises the shared pauseDelay flag and counts itself in activeFreezes.
 * FreezeAll then hands off to a FreezeController, freezes enemies and the spawner, and destroys
 * this object. SetTimer and KillAfterFreeze only take effect if called before FreezeAll.
 */
using UnityEngine;

public class Freeze : PauseBehaviour 
{
	public GameObject controller;
	public AudioClip freezeSound;
	
	public static int activeFreezes = 0;
	
	private GameObject timerObject;
	
	private bool killWithDelay;

    protected override void Awake()
    {
        base.Awake();

        // Makes the sprite's height match the camera's view height, then stretches it. For
        // example, orthographicSize 5 and sprite height 2 give 5, so the local scale is (7, 5.5,
        // 1).
        float scale = Camera.main.orthographicSize * 2.0f / GetComponent<SpriteRenderer>().sprite.bounds.size.y;
        gameObject.transform.localScale = new Vector3(scale * 1.4f, 1.1f * scale, 1);

		pauseDelay = true;
		
		Food.Instance.SwitchCollider(false);

		Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(freezeSound));

		activeFreezes++;
        RefreshIceEnvironment();
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// The food's collider comes back only when the last freeze goes.
		if (activeFreezes == 1)
			Food.Instance.SwitchCollider(true);
		pauseDelay = false;
				
		activeFreezes--;
	}
	
    public override void UnpausedState()
	{
		base.UnpausedState();

		if (!animator.enabled)
			animator.enabled = true;
		
		// A speed of 1/timeScale keeps the animation at real-time pace while time is slowed.
		animator.speed = 1f / Time.timeScale;

		pauseDelay = true;
    }

    public override void PausedState()
    {
		base.PausedState();		
		
		if (animator.enabled)
			animator.enabled = false;
    }
	
	public void SetTimer(GameObject timerObject)
	{
		this.timerObject = timerObject;
	}
	
	public void KillAfterFreeze()
	{
		killWithDelay = true;
	}
	
	public void FreezeAll()
	{
		if (FreezeController.Instance == null)
        {
			((GameObject)Instantiate(controller)).GetComponent<FreezeController>().SetTimer(timerObject);
        }
        else
        {
            FreezeController.Instance.ResetTimer();
        }

        Enemy.FreezeAll(killWithDelay);
        Spawner.FreezeAll();

        Destroy(gameObject);
	}

    private void RefreshIceEnvironment()
    {
        if (IceEnvironment.Instance != null)
        {
            IceEnvironment.Instance.Refresh();
        }
    }
}
