// Stand-in for the Unity engine (UnityEngine): 2D colliders. Circles are scaled by the larger of the lossy x/y scale; boxes and
// polygons are axis-aligned boxes after scale (rotation ignored).
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		// Identifies the collider in Physics2D's pair table; a clone gets its own.
		[NonSerialized] internal readonly int serial = ++count;
		static int count;

		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		internal Vector2 worldCenter { get { return transform.TransformPoint(localCenter); } }
		internal virtual Vector2 localCenter { get { return offset; } }

		// Half size of the world box (circles: radius on both axes).
		internal virtual Vector2 halfSize { get { return Vector2.zero; } }

		public Bounds bounds
		{
			get
			{
				Vector2 h = halfSize;
				Vector3 c = worldCenter;
				c.z = transform.position.z;
				return new Bounds(c, new Vector3(h.x * 2f, h.y * 2f, 0f));
			}
		}

		public virtual bool OverlapPoint(Vector2 p)
		{
			Vector2 d = p - worldCenter, h = halfSize;
			return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y;
		}

		protected Vector2 scale
		{
			get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); }
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float worldRadius { get { Vector2 s = scale; return radius * Math.Max(s.x, s.y); } }
		internal override Vector2 halfSize { get { float r = worldRadius; return new Vector2(r, r); } }

		public override bool OverlapPoint(Vector2 p) { return (p - worldCenter).sqrMagnitude <= worldRadius * worldRadius; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Vector2 halfSize { get { return Vector2.Scale(size, scale) / 2f; } }
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];

		// The box around the points.
		internal override Vector2 localCenter { get { Vector2 lo, hi; Box(out lo, out hi); return offset + (lo + hi) / 2f; } }
		internal override Vector2 halfSize { get { Vector2 lo, hi; Box(out lo, out hi); return Vector2.Scale(hi - lo, scale) / 2f; } }

		void Box(out Vector2 lo, out Vector2 hi)
		{
			lo = hi = Vector2.zero;
			if (points == null || points.Length == 0) return;
			lo = hi = points[0];
			foreach (Vector2 p in points) { lo = Vector2.Min(lo, p); hi = Vector2.Max(hi, p); }
		}
	}
}
