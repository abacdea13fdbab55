/*
 * Shield that counts itself in NinjaBug.Visible while alive, and switches its radar spinner and
 * waves off when paused and back on when unpaused.
 */
using UnityEngine;

public class RadarShield : Shield {

	public Spinner radarSpiner;
	public WaveController[] waves;

	public GameObject radarFade;
	private bool firstTime = true;

	protected override void Awake() {
		base.Awake();

		// Undone in OnDestroy.
		NinjaBug.Visible++;
	}

	protected override void OnDestroy() {
		NinjaBug.Visible--;

		base.OnDestroy();
	}

	public override void OnPause() {
		SetRadarState(false);

		base.OnPause();
	}
	
	public override void OnUnpause() {
		// Only the first unpause adds the fade under the popup root.
		if (firstTime) {
			NGUITools.AddChild(PopupStack.Instance.UIRoot, radarFade);
			firstTime = false;
		}

		SetRadarState(true);

		base.OnUnpause();
	}

	private void SetRadarState(bool state) {
		radarSpiner.enabled = state;

		for(int i = 0; i < waves.Length; ++i) {
			waves[i].SetWaweState(state);
		}
	}
}
