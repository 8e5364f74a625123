// Stand-in for the Unity engine (not Unity's code): the host's side. It loads a scene from a builder,
// runs frames (Start, Update, Invoke, coroutines, LateUpdate, destruction) and clones objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		// The scenes in build order, and what builds a scene by name, as a scene file would.
		public static string[] BuildScenes = new string[0];
		public static Action<string> Builder;
		public static IReadOnlyDictionary<string, int> Prefs => PlayerPrefs.ints;
		public static IReadOnlyList<GameObject> Objects => scene;

		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		static readonly List<(double due, Object obj)> destroys = new List<(double, Object)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool loading;
		internal static double now;
		static int frameCount;
		internal static string pendingScene;

		// Destroys the scene there is and builds the named one; its scripts wake once all of it stands.
		public static void Load(string sceneName)
		{
			pendingScene = null;
			foreach (var g in scene.Where(g => g.transform.parent is null).ToList()) DestroyNow(g);
			scene.Clear();
			routines.Clear();
			destroys.Clear();
			SceneManagement.SceneManager.active = new SceneManagement.Scene(sceneName, Array.IndexOf(BuildScenes, sceneName));
			loading = true;
			try { Builder?.Invoke(sceneName); }
			finally { loading = false; }
			foreach (var b in All()) Apply(b, false, false);
		}

		// Makes a built object a prefab: an asset that no frame runs and FindObjectOfType doesn't see.
		public static GameObject Asset(GameObject g)
		{
			foreach (var x in Tree(g)) { x.asset = true; scene.Remove(x); }
			return g;
		}

		// The scene's object of that name: an active one first, then one switched off inside an active parent.
		public static GameObject Find(string name) => scene.Where(g => g.name == name)
			.OrderBy(g => g.activeInHierarchy ? 0 : g.transform.parent is null || g.transform.parent.gameObject.activeInHierarchy ? 1 : 2).FirstOrDefault();

		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			now += Time.deltaTime;
			frameCount++;
			var live = All();
			foreach (var b in live) if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
			foreach (var b in live) if (b.live && b.started) Call(b, "Update");
			foreach (var r in routines.ToArray())
				if (routines.Contains(r) && frameCount >= r.frame && now >= r.due && (r.owner.destroyed || !r.Step())) routines.Remove(r);
			foreach (var b in All()) if (b.live && b.started) Call(b, "LateUpdate");
			foreach (var d in destroys.Where(d => now >= d.due).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
			if (pendingScene != null) Load(pendingScene);
		}

		internal class Routine
		{
			internal readonly MonoBehaviour owner;
			internal readonly string method;
			readonly IEnumerator co;
			internal double due;
			internal int frame;

			internal Routine(MonoBehaviour owner, string method, IEnumerator co, float delay)
			{
				this.owner = owner;
				this.method = method;
				this.co = co;
				due = now + delay;
				frame = frameCount + 1;
			}

			// Runs an Invoke, or a coroutine up to its next yield; false once it is done.
			internal bool Step()
			{
				if (co == null) { Call(owner, method); return false; }
				if (!co.MoveNext()) return false;
				// Any yield other than WaitForSeconds waits one frame, so a nested coroutine
				// yielded here is not run; Unity would wait for it to finish.
				due = now + (co.Current is WaitForSeconds w ? w.seconds : 0f);
				frame = frameCount + 1;
				return true;
			}
		}

		internal static object Call(object target, string name, object arg = null)
		{
			var key = (target.GetType(), name);
			if (!methods.TryGetValue(key, out var m))
				methods[key] = m = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		internal static List<GameObject> Tree(GameObject root)
		{
			var list = new List<GameObject> { root };
			foreach (var child in root.transform.children) list.AddRange(Tree(child.gameObject));
			return list;
		}

		internal static List<Behaviour> Behaviours(GameObject root) => Tree(root).SelectMany(g => g.components.OfType<Behaviour>()).ToList();

		static List<Behaviour> All() => scene.SelectMany(g => g.components.OfType<Behaviour>()).ToList();

		// Runs a change, then sends Awake, OnEnable and OnDisable to the scripts it woke, enabled or disabled.
		internal static void Change(List<Behaviour> behaviours, Action change)
		{
			var was = behaviours.Select(b => (b, b.awake, b.live)).ToList();
			change();
			foreach (var (b, awake, live) in was) Apply(b, awake, live);
		}

		internal static void Apply(Behaviour b, bool wasAwake, bool wasLive)
		{
			if (loading || b.gameObject.asset) return;
			if (b.awake && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.live && !wasLive) Call(b, "OnEnable");
			if (!b.live && wasLive) Call(b, "OnDisable");
			if (!b.awake && wasAwake) routines.RemoveAll(r => r.owner == b && r.method == null);
		}

		internal static void Destroy(Object obj, float t) => destroys.Add((now + t, obj));

		static void DestroyNow(Object obj)
		{
			// Only a GameObject is destroyed; a component passed to Destroy is left as it is,
			// unlike in Unity, which removes just that component.
			if (obj is not GameObject g || g.destroyed) return;
			var tree = Tree(g);
			Change(Behaviours(g), () => { foreach (var x in tree) { x.destroyed = true; x.components.ForEach(c => c.destroyed = true); } });
			g.transform.m_Parent?.children.Remove(g.transform);
			scene.RemoveAll(x => x.destroyed);
		}

		internal static T FindObjectOfType<T>() where T : Object
		{
			foreach (var g in scene.ToArray())
				if (g.activeInHierarchy && g.GetComponent<T>() is T found) return found;
			return null;
		}

		// Clones the whole hierarchy; fields that point into the original point into the clone, assets stay shared.
		internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var source = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (var g in Tree(source))
			{
				var copy = new GameObject(g.name, false) { tag = g.tag, active = g.active };
				map[g] = copy;
				foreach (var c in g.components)
				{
					var cc = (Component)Activator.CreateInstance(c.GetType());
					copy.components.Add(cc);
					map[c] = cc;
				}
			}
			foreach (var pair in map.ToList()) if (pair.Key is Component c) CopyFields(c, pair.Value, map);
			var root = (GameObject)map[source];
			root.name = source.name + "(Clone)";
			root.active = true;
			root.transform.m_Parent = null;
			root.transform.position = position;
			root.transform.rotation = rotation;
			foreach (var b in Behaviours(root)) Apply(b, false, false);
			return (T)map[original];
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (var t = from.GetType(); t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engine = t.Assembly == typeof(Object).Assembly;
					if (f.IsNotSerialized || !(engine || f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			switch (v)
			{
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case Array a:
					var array = (Array)a.Clone();
					for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
					return array;
				case IList l:
					var list = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) list.Add(CopyValue(e, map));
					return list;
				case null: case string: case Delegate: return v;
			}
			if (!v.GetType().IsClass || !v.GetType().IsSerializable) return v;
			var copy = Activator.CreateInstance(v.GetType());
			CopyFields(v, copy, map);
			return copy;
		}
	}
}
