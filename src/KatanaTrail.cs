/*
 * Moves a set of trail renderers with the finger: Draw turns emission on and moves to the point,
 * and Erase turns emission off.
 */
using System.Collections.Generic;
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

public class KatanaTrail : PauseBehaviour {
	public List<TrailRenderer_Base> trails;

	public void Draw(Vector2 position) {
		trails.ForEach(a => a.Emit = true);
		transform.position = position;
	}
	
	public void Erase() {
		trails.ForEach(a => a.Emit = false);
	}
}
