/*
 * Game completion popup that plays a sound and, after 0.3 seconds, gives the stars the same render
 * queue as the rays.
 */
using UnityEngine;
using Audio;

public class GameCompletedPopup : Popup {

	public SetRenderQueue starsRq;
	public AudioClip congratSound;
	public UITexture rays;
	
	void Start()
	{ 
		SoundManager.Singleton.PlaySound(new Sound(congratSound));
		Invoke("SetStarsRQ", 0.3f);
	}

	void SetStarsRQ()
	{
		starsRq.SetRQ(rays.drawCall.renderQueue);
	}	
}
