using UnityEngine;

/// <summary>
/// Attaching this script to an object will make it spin.
/// </summary>

[AddComponentMenu("NGUI/Examples/Spin")]
public class Spinner : MonoBehaviour
{
	/// <summary>
	/// Measured in full turns per second per axis; the default turns once every ten seconds around
	/// Y.
	/// </summary>
	public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

	Rigidbody mRb;
	Transform mTrans;

	void Start ()
	{
		mTrans = transform;
		mRb = rigidbody;
	}

	/// <summary>
	/// Exactly one of Update and FixedUpdate rotates, depending on whether a rigidbody was found at
	/// Start.
	/// </summary>
	void Update () { if (mRb == null) ApplyDelta(Time.deltaTime); }
	void FixedUpdate () { if (mRb != null) ApplyDelta(Time.deltaTime); }

	/// <summary>
	/// Apply a time delta to the spinner.
	/// </summary>

	public void ApplyDelta (float delta)
	{
		// Turns become degrees here, so 0.1 turns per second over 0.5 s gives 18 degrees.
		delta *= 360f;
		Quaternion rot = Quaternion.Euler(rotationsPerSecond * delta);

		if (mRb == null)
		{
			mTrans.rotation = mTrans.rotation * rot;
		}
		else
		{
			// A rigidbody is turned through MoveRotation so the physics step stays in charge of
			// it.
			mRb.MoveRotation(mRb.rotation * rot);
		}
	}
}
