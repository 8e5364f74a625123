// Stand-in for the Unity engine (not Unity's code): time, settings, assets and the plain components
// that src/ touches. Nothing here renders, plays sound or simulates physics; each keeps what is set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class SerializeField : Attribute { }

	public class HideInInspector : Attribute { }

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time => (float)Host.now;
		public static float timeScale = 1f;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Prefs live only in memory and hold only ints, so they are gone at exit; Unity's
		/// PlayerPrefs are saved to disk and also store floats and strings.
		/// </summary>
		internal static readonly SortedDictionary<string, int> ints = new SortedDictionary<string, int>();

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => ints[key] = value;
		public static void DeleteAll() => ints.Clear();
	}

	public static class SystemInfo
	{
		// This machine's memory in megabytes.
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
	}

	public static class QualitySettings
	{
		static int level;

		public static void SetQualityLevel(int index) => level = index;
		public static int GetQualityLevel() => level;
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public static class Physics
	{
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore) ignored.Add((layer1, layer2)); else ignored.Remove((layer1, layer2));
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name gives a shader here, unlike Unity, whose Shader.Find returns null for a name it
		/// doesn't know.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader) { this.shader = shader; }

		public void SetFloat(string name, float value) => floats[name] = value;
	}

	public class Sprite : Object { }

	public class MeshRenderer : Component
	{
		public Material material;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool isPlaying;

		public void Play() => isPlaying = true;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) => bools[name] = value;
	}

	public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8 }

	public enum ForceMode { VelocityChange = 2 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		/// <summary>
		/// Only VelocityChange does anything, and the position adds no spin; in Unity every force
		/// mode acts, and a force off the centre of mass also turns the body.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			if (mode == ForceMode.VelocityChange) velocity = velocity + force;
		}
	}

	public class Collider : Component { }

	public class BoxCollider : Collider { }

	public struct ContactPoint
	{
		public Vector3 point;

		public ContactPoint(Vector3 point) { this.point = point; }
	}

	// What physics hands to OnCollisionEnter; here the host makes it.
	public class Collision
	{
		public readonly Collider collider;
		public readonly Vector3 relativeVelocity;
		public readonly ContactPoint[] contacts;

		public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			this.collider = collider;
			this.relativeVelocity = relativeVelocity;
			this.contacts = contacts;
		}
	}
}
