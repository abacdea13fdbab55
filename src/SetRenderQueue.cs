using UnityEngine;

/// <summary>
/// Gives this object's renderer its own material copy with a chosen render queue, so other
/// renderers sharing the material keep their own draw order.
/// </summary>
public class SetRenderQueue : MonoBehaviour {
	Material mMat;
	public int renderQueue = 3000;

	// Use this for initialization
	void Start () {
		SetRQ(renderQueue);
	}
	
	public void SetRQ (int rq) {
		renderQueue = rq;
		Renderer ren = renderer;
		if (ren == null) {
			// Falls back to the particle system's renderer when the object has no plain renderer.
			ParticleSystem ps = GetComponent<ParticleSystem>();
			if (ps != null) 
				ren = ps.renderer;
		}		
		if (ren != null) {
			// The shared material is copied so the queue change does not spread to every user of
			// it; the copy of an earlier call is destroyed.
			if (mMat != null) Destroy(mMat);
			mMat = new Material(ren.sharedMaterial);
			mMat.renderQueue = renderQueue;
			ren.material = mMat;
		}
	}

	/// <summary>
	/// The copy made in SetRQ belongs to this component and is destroyed with it.
	/// </summary>
	void OnDestroy () {
		if (mMat != null) Destroy(mMat);
	}
}
