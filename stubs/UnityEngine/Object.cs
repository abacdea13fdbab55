// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object, with Unity's null semantics
// (a destroyed object equals null), Instantiate (clones a GameObject tree with its field values) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o == null ? destroyed : o is Object b && this == b; }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, position, rotation);
		}

		// At the end of the frame (or t seconds later).
		public static void Destroy(Object obj, float t = 0f) { Host.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

		/// <summary>
		/// The stub marks any GameObject, including a child, with no root check. Unity keeps only
		/// root objects this way and logs a warning for the rest.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (g != null) g.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Component { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Component { return Host.Live<T>().Where(c => c.gameObject.activeInHierarchy).ToArray(); }

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject g) return CloneTree(g, position, rotation);
			if (original is Component c)
				return CloneTree(c.gameObject, position, rotation).components[c.gameObject.components.IndexOf(c)];
			// A shallow memberwise copy, so reference fields such as lists stay shared with the
			// original. Unity's Instantiate of such an asset copies its serialized data into the
			// clone.
			var o = (Object)original.MemberwiseClone();
			o.name = original.name + "(Clone)";
			return o;
		}

		// Clones the tree (Awake/OnEnable deferred until it is complete), then copies each component's fields.
		static GameObject CloneTree(GameObject src, Vector3? position, Quaternion? rotation)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<Component>();
			GameObject root = null;
			Host.Build(() =>
			{
				root = CopyObject(src, null, map, pairs);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = position ?? src.transform.position;
				root.transform.localRotation = rotation ?? src.transform.rotation;
				foreach (Component a in pairs) CopyFields(a, map[a], map);
			});
			return root;
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.active = src.active;
			map[src] = g;
			map[src.transform] = g.transform;
			Transform t = g.transform, st = src.transform;
			if (parent != null) { t.par = parent; parent.children.Add(t); }
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				map[c] = Host.Add(g, c.GetType(), false);
				pairs.Add(c);
			}
			foreach (Transform child in st.children) CopyObject(child.gameObject, t, map, pairs);
			return g;
		}

		static readonly object Keep = new object();

		static void CopyFields(object a, object b, Dictionary<object, object> map)
		{
			for (Type t = a.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields are copied even without [SerializeField]. Unity's Instantiate
					// leaves those at the new instance's initial values, because it copies only
					// serialized fields.
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || Skipped(f.FieldType)) continue;
					object v = Copy(f.GetValue(a), map, true);
					if (v != Keep) f.SetValue(b, v);
				}
			}
			if (a is Behaviour ba) ((Behaviour)b).en = ba.en;
		}

		static bool Skipped(Type t)
		{
			return typeof(Delegate).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t) || typeof(IEnumerator).IsAssignableFrom(t)
				|| t.IsGenericType && t.GetGenericTypeDefinition() == typeof(HashSet<>);
		}

		// Engine objects are remapped into the clone; lists, arrays and [Serializable] classes are deep-copied;
		// other plain objects keep the new instance's value (as fields) or are shared (as list items).
		static object Copy(object v, Dictionary<object, object> map, bool field)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			// An object reached twice maps to one copy, so references shared inside the source
			// stay shared in the clone. Unity's serializer gives each field its own copy of a
			// [Serializable] object unless [SerializeReference] is used.
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Object) return v;
			Type t = v.GetType();
			if (Skipped(t)) return field ? Keep : v;
			if (v is Array arr)
			{
				var n = Array.CreateInstance(t.GetElementType(), arr.Length);
				map[v] = n;
				for (int i = 0; i < arr.Length; i++) n.SetValue(Copy(arr.GetValue(i), map, false), i);
				return n;
			}
			if (v is IList list && t.GetConstructor(Type.EmptyTypes) != null)
			{
				var n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object e in list) n.Add(Copy(e, map, false));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
			{
				object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				CopyFields(v, n, map);
				return n;
			}
			return field ? Keep : v;
		}
	}
}
