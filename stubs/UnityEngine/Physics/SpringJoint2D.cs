// Stand-in for the Unity engine (UnityEngine): SpringJoint2D, a damped spring from the body's anchor to the connected anchor
// (a world point when there is no connected body), solved by Physics2D.Step.
using System;

namespace UnityEngine
{
	public class SpringJoint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public Vector2 anchor;
		public Vector2 connectedAnchor;
		public float distance = 1f;
		public float frequency = 1f;
		public float dampingRatio;

		// Implicit step of the spring along the joint line, so any frequency stays stable; 0 Hz is a rigid rope.
		internal void Solve(Rigidbody2D body, float dt)
		{
			Vector2 target = connectedBody != null ? (Vector2)connectedBody.transform.TransformPoint(connectedAnchor) : connectedAnchor;
			Vector2 d = (Vector2)transform.TransformPoint(anchor) - target;
			float len = d.magnitude;
			if (len < 1e-6f) return;
			Vector2 n = d / len;
			float x = len - distance, vn = Vector2.Dot(body.velocity, n), vn2;
			if (frequency <= 0f) vn2 = -x / dt;
			else
			{
				float w = 2f * (float)Math.PI * frequency;
				vn2 = (vn - dt * w * w * x) / (1f + 2f * dampingRatio * w * dt + w * w * dt * dt);
			}
			body.velocity += (vn2 - vn) * n;
		}
	}
}
