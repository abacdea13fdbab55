// Stand-in for the Unity engine (UnityEngine): Rigidbody2D (integrated by Physics2D.Step), the 3D Rigidbody that Spinner turns, ForceMode2D.
using System;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float drag;
		public float angularDrag = 0.05f;
		public float mass = 1f;
		public bool isKinematic;

		internal Vector2 force;
		internal float torque;

		public Vector2 position { get { return transform.position; } set { MovePosition(value); } }
		public float rotation { get { return transform.eulerAngles.z; } set { MoveRotation(value); } }

		public void MovePosition(Vector2 p) { transform.position = new Vector3(p.x, p.y, transform.position.z); }
		public void MoveRotation(float angle) { transform.rotation = Quaternion.Euler(0f, 0f, angle); }

		// A kinematic body takes no force or impulse.
		public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic) return;
			if (mode == ForceMode2D.Impulse) velocity += f / mass;
			else force += f;
		}

		// The off-centre part turns the body, with the inertia of a disc as wide as its collider.
		public void AddForceAtPosition(Vector2 f, Vector2 at, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce(f, mode);
			Vector2 r = at - (Vector2)transform.position;
			AddTorque(r.x * f.y - r.y * f.x, mode);
		}

		public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic) return;
			if (mode == ForceMode2D.Impulse) angularVelocity += t / inertia * Mathf.Rad2Deg;
			else torque += t;
		}

		internal float inertia
		{
			get
			{
				Collider2D c = GetComponent<Collider2D>();
				Vector3 e = c != null ? c.bounds.extents : Vector3.zero;
				float r = Math.Max(Math.Max(e.x, e.y), 1f);
				return mass * r * r / 2f;
			}
		}
	}

	public class Rigidbody : Component
	{
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void MoveRotation(Quaternion r) { transform.rotation = r; }
	}
}
