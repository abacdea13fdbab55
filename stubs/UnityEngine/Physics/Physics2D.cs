// Stand-in for the Unity engine (UnityEngine): Physics2D, plain 2D physics. Step (called by Host.Step each frame) moves the bodies
// (a kinematic one by its velocity alone) and sends OnTriggerEnter2D/Stay2D/Exit2D between overlapping colliders where one is a
// trigger and one has a Rigidbody2D. No collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics2D
	{
		// Pairs touching after the last step, keyed by the two colliders' serials (smaller first).
		static Dictionary<(int, int), (Collider2D, Collider2D)> touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();

		static bool Working(Component c) { return c != null && c.gameObject.activeInHierarchy; }

		// Active, enabled colliders, lowest z first.
		static List<Collider2D> Colliders()
		{
			return Host.Live<Collider2D>().Where(c => Working(c) && c.enabled).OrderBy(c => c.transform.position.z).ToList();
		}

		public static Collider2D OverlapPoint(Vector2 p) { return OverlapPointAll(p).FirstOrDefault(); }
		public static Collider2D[] OverlapPointAll(Vector2 p) { return Colliders().Where(c => c.OverlapPoint(p)).ToArray(); }
		public static Collider2D OverlapCircle(Vector2 p, float r) { return OverlapCircleAll(p, r).FirstOrDefault(); }

		public static Collider2D[] OverlapCircleAll(Vector2 p, float r)
		{
			return Colliders().Where(c => Overlap(c, p, r)).ToArray();
		}

		// Circle against a collider's circle or box.
		static bool Overlap(Collider2D c, Vector2 p, float r)
		{
			Vector2 d = p - c.worldCenter;
			if (c is CircleCollider2D circle) return d.magnitude <= r + circle.worldRadius;
			Vector2 h = c.halfSize;
			var q = new Vector2(Math.Max(Math.Abs(d.x) - h.x, 0f), Math.Max(Math.Abs(d.y) - h.y, 0f));
			return q.sqrMagnitude <= r * r;
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D ca) return Overlap(b, ca.worldCenter, ca.worldRadius);
			if (b is CircleCollider2D cb) return Overlap(a, cb.worldCenter, cb.worldRadius);
			Vector2 d = a.worldCenter - b.worldCenter, h = a.halfSize + b.halfSize;
			return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y;
		}

		internal static void Step(float dt)
		{
			if (dt > 0f) Move(dt);
			Triggers();
		}

		static void Move(float dt)
		{
			var joints = Host.Live<SpringJoint2D>().Where(j => Working(j) && j.enabled).ToList();
			foreach (Rigidbody2D b in Host.Live<Rigidbody2D>().ToList())
			{
				if (!Working(b)) { b.force = Vector2.zero; b.torque = 0f; continue; }
				b.velocity += b.force / b.mass * dt;
				b.angularVelocity += b.torque / b.inertia * Mathf.Rad2Deg * dt;
				b.force = Vector2.zero;
				b.torque = 0f;
				// A kinematic body moves by its velocity alone: no drag or joints.
				if (!b.isKinematic)
				{
					b.velocity *= 1f / (1f + b.drag * dt);
					b.angularVelocity *= 1f / (1f + b.angularDrag * dt);
					foreach (SpringJoint2D j in joints)
						if (j.gameObject == b.gameObject) j.Solve(b, dt);
				}
				Transform t = b.transform;
				if (b.velocity != Vector2.zero) t.position += (Vector3)(b.velocity * dt);
				if (b.angularVelocity != 0f) t.rotation = Quaternion.Euler(0f, 0f, b.angularVelocity * dt) * t.rotation;
			}
		}

		static void Triggers()
		{
			List<Collider2D> all = Colliders();
			var bodies = all.Select(c => c.attachedRigidbody).ToList();
			var now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
			for (int i = 0; i < all.Count; i++)
				for (int k = i + 1; k < all.Count; k++)
				{
					Collider2D a = all[i], b = all[k];
					if (!(a.isTrigger || b.isTrigger) || (bodies[i] == null && bodies[k] == null) || bodies[i] == bodies[k]) continue;
					if (a.serial > b.serial) { Collider2D t = a; a = b; b = t; }
					if (Overlap(a, b)) now[(a.serial, b.serial)] = (a, b);
				}
			var previous = touching;
			touching = now;
			foreach (var pair in now)
				Send(previous.ContainsKey(pair.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D", pair.Value.Item1, pair.Value.Item2);
			// A pair that ends because a side was destroyed, disabled or deactivated ends silently.
			foreach (var pair in previous)
				if (!now.ContainsKey(pair.Key) && Live(pair.Value.Item1) && Live(pair.Value.Item2))
					Send("OnTriggerExit2D", pair.Value.Item1, pair.Value.Item2);
		}

		static bool Live(Collider2D c) { return Working(c) && c.enabled; }

		static void Send(string message, Collider2D a, Collider2D b)
		{
			if (Live(a) && Live(b)) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			if (Live(a) && Live(b)) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}
	}
}
