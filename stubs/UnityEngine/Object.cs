// Stand-in for the Unity engine (not Unity's code): objects, components, the hierarchy and the
// lifecycle messages that the scripts in src/ rely on. No physics, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string m_Name = "";

		public virtual string name { get => m_Name; set => m_Name = value; }

		// As in Unity, a destroyed object equals null and converts to false.
		public static implicit operator bool(Object o) => o is not null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static void Destroy(Object obj, float t = 0f) => Host.Destroy(obj, t);
		public static void DestroyObject(Object obj, float t = 0f) => Host.Destroy(obj, t);
		public static T FindObjectOfType<T>() where T : Object => Host.FindObjectOfType<T>();
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Host.Instantiate(original, position, rotation);
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		[NonSerialized] internal bool active = true, asset;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool withTransform)
		{
			this.name = name;
			if (withTransform) AddComponent<Transform>();
			Host.scene.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !asset && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active != value) Host.Change(Host.Behaviours(this), () => active = value);
		}

		/// <summary>
		/// Only the strings are compared here; Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public bool CompareTag(string tag) => this.tag == tag;

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t && !c.destroyed) return t;
			return default;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (c is Behaviour b) Host.Apply(b, false, false);
			return c;
		}

		// Calls the method on every script of this object, as the host does for triggers, hits and clicks.
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var c in components.ToArray()) if (c is MonoBehaviour) Host.Call(c, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool CompareTag(string tag) => gameObject.tag == tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			foreach (var g in Host.Tree(gameObject))
				foreach (var c in g.components) if (c is T t) found.Add(t);
			return found.ToArray();
		}
	}

	public class Transform : Component
	{
		internal Transform m_Parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get => m_Parent;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				Host.Change(Host.Behaviours(gameObject), () =>
				{
					m_Parent?.children.Remove(this);
					m_Parent = value;
					value?.children.Add(this);
				});
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get => m_Parent is null ? localPosition : m_Parent.position + m_Parent.rotation * localPosition;
			set => localPosition = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position);
		}

		public Quaternion rotation
		{
			get => m_Parent is null ? localRotation : m_Parent.rotation * localRotation;
			set => localRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		/// <summary>
		/// Read-only here, unlike Unity, where eulerAngles can also be set.
		/// </summary>
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public void LookAt(Transform target) => LookAt(target, Vector3.up);
		public void LookAt(Transform target, Vector3 worldUp) => rotation = Quaternion.LookRotation(target.position - position, worldUp);
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

		public void DetachChildren()
		{
			foreach (var child in children.ToArray()) child.parent = null;
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		[NonSerialized] internal bool awoken, started;

		public bool enabled
		{
			get => m_Enabled;
			set { if (m_Enabled != value) Host.Change(new List<Behaviour> { this }, () => m_Enabled = value); }
		}

		internal bool awake => !destroyed && gameObject.activeInHierarchy;
		internal bool live => awake && m_Enabled;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => Host.routines.Add(new Host.Routine(this, methodName, null, time));
		public bool IsInvoking(string methodName) => Host.routines.Exists(r => r.owner == this && r.method == methodName);
		public void CancelInvoke(string methodName) => Host.routines.RemoveAll(r => r.owner == this && r.method == methodName);
		/// <summary>
		/// Both overloads return nothing here, where Unity's StartCoroutine returns the Coroutine
		/// it started.
		/// </summary>
		public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Host.Call(this, methodName));

		public void StartCoroutine(IEnumerator routine)
		{
			var r = new Host.Routine(this, null, routine, 0f);
			if (r.Step()) Host.routines.Add(r);
		}
	}
}
