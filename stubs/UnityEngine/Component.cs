// Stand-in for the Unity engine (UnityEngine): Component (forwards to its GameObject) and Behaviour (enabled, with OnEnable/OnDisable).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Component hands its name, tag, component lookups and messages to the GameObject in go, whose
	/// flags Host keeps. Behaviour's enabled setter calls Host.EnabledChanged only when the value
	/// really changes.
	/// </summary>
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, live;	// Awake sent; Start sent; OnEnable sent without a matching OnDisable

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		/// <summary>
		/// Here CompareTag is a plain string match, while Unity reports an error for an undefined
		/// tag.
		/// </summary>
		public bool CompareTag(string t) { return go.tag == t; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.BroadcastMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessageUpwards(methodName, value, options); }

		// Legacy accessors.
		public AudioSource audio { get { return go.audio; } }
		public Collider2D collider2D { get { return go.collider2D; } }
		public Rigidbody2D rigidbody2D { get { return go.rigidbody2D; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Renderer renderer { get { return go.renderer; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }
	}

	public class Behaviour : Component
	{
		internal bool en = true;

		public bool enabled
		{
			get { return en; }
			set { if (en != value) { en = value; Host.EnabledChanged(this); } }
		}

		public bool isActiveAndEnabled { get { return en && go.activeInHierarchy; } }
	}
}
