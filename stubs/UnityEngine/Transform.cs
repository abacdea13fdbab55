// Stand-in for the Unity engine (UnityEngine): Transform, the parent/child tree with local position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform par;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp = Vector3.zero, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return par == null ? lp : par.TransformPoint(lp); }
			set { lp = par == null ? value : par.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return par == null ? lr : par.rotation * lr; }
			set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lp + lr * Vector3.Scale(ls, p);
			return par == null ? v : par.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (par != null) p = par.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(lr) * (p - lp), ls);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		public Matrix4x4 localToWorldMatrix { get { return Affine(TransformPoint); } }
		public Matrix4x4 worldToLocalMatrix { get { return Affine(InverseTransformPoint); } }

		// The matrix of an affine map, from the images of the origin and the unit vectors.
		static Matrix4x4 Affine(Func<Vector3, Vector3> f)
		{
			Vector3 o = f(Vector3.zero), x = f(Vector3.right) - o, y = f(Vector3.up) - o, z = f(Vector3.forward) - o;
			return new Matrix4x4 {
				m00 = x.x, m01 = y.x, m02 = z.x, m03 = o.x,
				m10 = x.y, m11 = y.y, m12 = z.y, m13 = o.y,
				m20 = x.z, m21 = y.z, m22 = z.z, m23 = o.z,
				m33 = 1f };
		}

		public void Rotate(Vector3 eulerAngles) { lr = lr * Quaternion.Euler(eulerAngles); }
		public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }
		public void Translate(Vector3 translation) { position += TransformDirection(translation); }

		public Transform parent { get { return par; } set { SetParent(value, true); } }
		public Transform root { get { return par == null ? this : par.root; } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, par)) return;
			for (Transform t = p; t != null; t = t.par)
				if (t == this) { Debug.LogError("Cannot make " + name + " a child of itself."); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			Host.ChangeHierarchy(go, () =>
			{
				if (par != null) par.children.Remove(this);
				par = p;
				if (p != null) p.children.Add(this);
				if (!worldPositionStays) return;
				position = wp;
				rotation = wr;
				localScale = p == null ? ws : Divide(ws, p.lossyScale);
			});
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// A relative path of child names, "A/B".
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.par)
				if (t == p) return true;
			return false;
		}

		/// <summary>
		/// A root transform always reports index 0 in this stub, unlike Unity, which gives its
		/// place among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return par == null ? 0 : par.children.IndexOf(this); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place and the call does nothing in this stub, unlike
			// Unity, which reorders root objects in the scene as well.
			if (par == null) return;
			par.children.Remove(this);
			par.children.Insert(Math.Max(0, Math.Min(index, par.children.Count)), this);
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
