/*
 * Builds each mode's scene in code when Host.Load asks for it by name: Register stores the
 * build-order names and a builder that picks Stunt, Race or Derby. Each of those first calls
 * Manager, which creates the GameManager of the mode's manager type and the Canvas. Manager then
 * fills the manager's fields by reflection with objects named like those fields. The builder next
 * adds ten hidden levels and the car and pickup templates, which Host.Asset takes out of the
 * running scene. The static canvas is shared state: Manager sets it, and every later UI call
 * parents its top-level objects under it.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

/// <summary>
/// The three scenes that Unity would load from scene files, built in code from the real classes with
/// the values a scene file would hold. Art is blank: a material or sprite is just a named one.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Level i is placed at x = 1000 * i, so level 3 sits at x 3000 and no two levels overlap.
	/// </summary>
	const int Levels = 10;
	static Transform canvas;

	/// <summary>
	/// An entry with a slash is made inside the panel named before the slash, so a panel must come
	/// ahead of anything inside it. Manager makes these panels before the texts, two of which live
	/// inside MissionCompletePanel.
	/// </summary>
	static readonly string[] panels = { "PausePanel", "MissionCompletePanel", "MissionCompletePanel/NextBTN", "MissionFailPanel", "timeFinishedPanel", "noRewardPanel" };
	static readonly string[] texts = { "TimeShow", "MissionCompletePanel/currentPoints", "MissionCompletePanel/TotalPoints" };

	public static void Register()
	{
		// A scene's build index is its place in this list, so stunt is 1, race 2 and derby 3; menu
		// has no builder and loads empty.
		Host.BuildScenes = new[] { "menu", "stunt", "race", "derby" };
		Host.Builder = name =>
		{
			// Any other name builds nothing.
			if (name == "stunt") Stunt();
			else if (name == "race") Race();
			else if (name == "derby") Derby();
		};
	}

	static void Stunt()
	{
		var m = Manager<IngameManager>(new[] { "tutoObjects", "modeDialogue", "oldCarShowDialogue" }, new[] { "oldCarShowDialogue/oldcarText" }, "SkipButton");
		// Reads the camera field that Manager has just set, so this line must come after that
		// call.
		m.rccCamObj = m.rccCamerascript.gameObject;
		m.LevlesScript = new LevelDataScript[Levels];
		for (int i = 0; i < Levels; i++)
		{
			var d = m.LevlesScript[i] = Level<LevelDataScript>(i);
			d.spawnPoint = Obj("Spawn", d.transform).transform;
			// The finish is a box tagged finish, placed 300 units down z from the level origin,
			// where the spawn point sits.
			Obj("Finish", d.transform, new Vector3(0f, 0f, 300f), tag: "finish").AddComponent<BoxCollider>();
		}
		m.PlayerVehicles = PlayerCars<PlayerScript>();
	}

	static void Race()
	{
		var m = Manager<RaceModeIGM>(new[] { "modeDialogue", "LightsPanel" }, new[] { "MissionFailPanel/LevelFailInfo" }, "SkipButton", "controlButtons");
		m.LightsPanel.AddComponent<Animator>();
		m.Lights = new Image[4];
		// The lights are made inside LightsPanel, which Host.Find still returns while it is hidden
		// because its parent, the Canvas, is active.
		for (int i = 0; i < 4; i++) m.Lights[i] = UI("LightsPanel/Light" + i, true).AddComponent<Image>();
		m.RedLight = new Sprite { name = "RedLight" };
		m.GreenLight = new Sprite { name = "GreenLight" };
		m.LevlesScript = new LevelDataRaceModeScript[Levels];
		for (int i = 0; i < Levels; i++)
		{
			var d = m.LevlesScript[i] = Level<LevelDataRaceModeScript>(i);
			// Two AI cars per level match the two opponent templates below.
			d.totalAICars = 2;
			d.spawnPoint = Points("Spawn", d.transform, 3);
			d.waypoints = Waypoints(d.transform, 2);
			Obj("FinishLine", d.transform, new Vector3(0f, 0f, 300f)).AddComponent<FinishLine>();
			Obj("AiOutOfBounds", d.transform, tag: "aicollider").AddComponent<BoxCollider>();
		}
		m.PlayerVehicles = PlayerCars<PlayerRaceScript>();
		m.OpponentPlayers = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			var car = Car("Opponent" + i, "opponent");
			car.AddComponent<RCC_AICarController>();
			car.AddComponent<AiData>().carMaterials = new[] { Mat("Opponent" + i + " Body", "Reflective/Bumped Specular"), Mat("Opponent" + i + " Glass", "Reflective/Bumped Specular") };
			// Asset takes the opponent out of the scene, so it only serves as a template to clone.
			m.OpponentPlayers[i] = Host.Asset(car);
		}
		// The ghost zone rides on an opponent once it has found one, and a second camera follows it.
		var ghost = Obj("GhostZone").AddComponent<OpponentFollow>();
		var follow = Obj("TVCamera").AddComponent<SmoothFollow>();
		// Set reaches fields by name, non-public ones included, so these names must match
		// SmoothFollow's fields exactly.
		Set(follow, "target", ghost.transform);
		Set(follow, "rotationDamping", 2f);
		Set(follow, "heightDamping", 2f);
		// A flag waves while the lights run, and the barrier goes at green.
		var flag = Obj("Flag", active: false);
		var entries = new TimedObjectActivator.Entry[]
		{
			new TimedObjectActivator.Entry { target = flag, action = TimedObjectActivator.Action.Activate, delay = 1f },
			new TimedObjectActivator.Entry { target = flag, action = TimedObjectActivator.Action.Deactivate, delay = 6f },
			new TimedObjectActivator.Entry { target = Obj("StartBarrier"), action = TimedObjectActivator.Action.Destroy, delay = 5.5f },
			new TimedObjectActivator.Entry { action = TimedObjectActivator.Action.ReloadLevel, delay = 600f },
		};
		Obj("RaceDirector").AddComponent<TimedObjectActivator>().entries.entries = entries;
	}

	static void Derby()
	{
		// Derby has no tutorial and no skip button. Its four texts are made shown, though
		// LevelFailInfo stays out of sight inside the hidden fail panel.
		var m = Manager<DerbyModeIGM>(new[] { "CrackPanel" }, new[] { "MissionFailPanel/LevelFailInfo", "StartRaceText", "CarsLeftText", "ChancesLeftText" }, "controlButtons");
		// Nothing else starts the derby's countdown: the scene ticks it.
		m.useTimer = true;
		m.AICar = new List<GameObject>();
		m.HealthImage = UI("PlayerHealth", true).AddComponent<Image>();
		m.positionCanvas = Obj("WorldCanvas").transform;
		m.enviornmentMeshRenderer = new[] { Obj("Arena0").AddComponent<MeshRenderer>(), Obj("Arena1").AddComponent<MeshRenderer>() };
		m.enviornmentMaterial = new[] { Mat("Sand"), Mat("Mud"), Mat("Snow") };
		var pickup = Obj("HealthPickup", tag: "life");
		pickup.AddComponent<BoxCollider>();
		pickup.AddComponent<RoateObject>().RotationSpeed = 90;
		// The pickup, tagged life and spinning at 90, becomes a template in the same way as the
		// cars.
		m.healthobject = Host.Asset(pickup);
		var bar = Obj("PositionPanel").AddComponent<FollowTarget>();
		// The health-bar template sits 3 units down y from what it follows, and its own Image is
		// the health fill.
		bar.distance = new Vector3(0f, -3f, 0f);
		bar.HealthImage = bar.gameObject.AddComponent<Image>();
		m.position = Host.Asset(bar.gameObject);
		m.LevlesScript = new LevelDataDerbyModeScript[Levels];
		for (int i = 0; i < Levels; i++)
		{
			// Derby levels don't go through Level, so they have no checkpoints, preview or finish
			// views: only spawn points, health spawns, waypoints and the two tagged boxes below.
			var d = m.LevlesScript[i] = Obj("Level " + i, at: new Vector3(1000f * i, 0f, 0f), active: false).AddComponent<LevelDataDerbyModeScript>();
			d.totalAICars = 2;
			d.spawnPoint = Points("Spawn", d.transform, 3);
			d.HealthSpawnPoint = Points("HealthSpawn", d.transform, 2);
			d.waypoints = Waypoints(d.transform, 2);
			// Levels alternate the environment index: even levels get 0 and odd levels get 1.
			d.enviornmentno = i % 2;
			d.respawningTime = 5f;
			// AI speed rises by 5 per level, from 60 in level 0 to 105 in level 9.
			d.Aispeed = 60 + 5 * i;
			Obj("OutOfBounds", d.transform, tag: "collider").AddComponent<BoxCollider>();
			Obj("Wall", d.transform, tag: "destructor").AddComponent<BoxCollider>();
		}
		m.PlayerVehicles = new GameObject[3];
		// Derby's player cars come from DerbyCar, which adds wheels and damage effects that
		// PlayerCars does not.
		for (int i = 0; i < 3; i++) m.PlayerVehicles[i] = Host.Asset(DerbyCar("Car" + i));
		m.OpponentPlayers = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			var car = Car("Opponent" + i, "opponent");
			car.AddComponent<RCC_AICarController>();
			car.AddComponent<aiDerbyScript>().Health = 100;
			m.OpponentPlayers[i] = Host.Asset(car);
		}
	}

	static GameObject DerbyCar(string name)
	{
		var car = Car(name, "Player");
		var rcc = car.GetComponent<RCC_CarControllerV3>();
		foreach (var wheel in new[] { "FrontLeft", "FrontRight", "RearLeft", "RearRight" })
		{
			// Field names are built from the wheel name, so FrontLeft fills
			// FrontLeftWheelTransform and FrontLeftWheelCollider; both are plain child objects
			// here.
			Set(rcc, wheel + "WheelTransform", Obj(wheel + "Wheel", car.transform).transform);
			Set(rcc, wheel + "WheelCollider", Obj(wheel + "WheelCollider", car.transform).transform);
		}
		var p = car.AddComponent<PlayerDerbyScript>();
		p.Health = 100;
		// Smoke and fire start hidden inside the car.
		p.Smoke = Obj("Smoke", car.transform, active: false);
		p.fireSmoke = Obj("FireSmoke", car.transform, active: false);
		// The blast removes itself, leaving its debris behind.
		p.SmokeBlast = Obj("SmokeBlast", car.transform, active: false);
		Obj("Debris", p.SmokeBlast.transform);
		var blast = p.SmokeBlast.AddComponent<TimedObjectDestructor>();
		// TimedObjectDestructor's settings are reached through Set by these field names.
		Set(blast, "m_TimeOut", 3f);
		Set(blast, "m_DetachChildren", true);
		return car;
	}

	// The manager with its camera, skyboxes and sounds, and the UI objects its fields name, each named
	// as its field: top panels hidden but for those shown, what lies inside a panel active.
	static T Manager<T>(string[] morePanels, string[] moreTexts, params string[] shown) where T : MonoBehaviour, new()
	{
		// Program's click step finds the manager by the name GameManager.
		var m = Obj("GameManager").AddComponent<T>();
		// This must be set before any UI call, because UI parents top-level objects under it.
		canvas = Obj("Canvas").transform;
		// The field takes the leaf name: MissionCompletePanel/NextBTN fills NextBTN with a child
		// of MissionCompletePanel.
		foreach (var p in panels) Set(m, Leaf(p), UI(p, false));
		// These strings are used whole as field names, so they must be top-level names without a
		// slash.
		foreach (var p in morePanels) Set(m, p, UI(p, false));
		foreach (var p in shown) Set(m, p, UI(p, true));
		// Texts are made active; a text inside a panel stays out of sight while that panel is
		// hidden.
		foreach (var t in texts) Set(m, Leaf(t), UI(t, true).AddComponent<Text>());
		foreach (var t in moreTexts) Set(m, Leaf(t), UI(t, true).AddComponent<Text>());
		Set(m, "OptionalItems", new[] { UI("Controls", true), UI("PauseButton", true) });
		Set(m, "Skyboxes", new[] { Mat("Sky Day"), Mat("Sky Night") });
		// The camera's Awake doesn't run while the scene is loading, so RCC_Camera.instance is
		// only set once Host.Load has finished building.
		Set(m, "rccCamerascript", Obj("RCCCamera").AddComponent<RCC_Camera>());
		foreach (var s in new[] { "BackGroundMusic", "ButtonClickSound", "ButtonBackSound" }) Set(m, s, Obj(s).AddComponent<AudioSource>());
		return m;
	}

	// A stunt or race level: hidden until chosen, with its checkpoints, the areas they hide, the
	// preview and finish views and its out-of-bounds trigger.
	static T Level<T>(int i) where T : MonoBehaviour, new()
	{
		// T is the mode's level type, and the fields set below by name must exist on it or Set
		// throws.
		var d = Obj("Level " + i, at: new Vector3(1000f * i, 0f, 0f), active: false).AddComponent<T>();
		var checkpoints = Obj("Checkpoints", d.transform).transform;
		// The four checkpoints zigzag: x alternates between 0 and 20 while z steps through 0, 100,
		// 200 and 300.
		for (int c = 0; c < 4; c++) Obj("Checkpoint" + c, checkpoints, new Vector3(20f * (c % 2), 0f, 100f * c));
		Set(d, "checkpoints", checkpoints);
		Set(d, "CheckPointsArea", new[] { Obj("Area0", d.transform), Obj("Area1", d.transform) });
		Set(d, "CameraPosition", Obj("PreviewPoint", d.transform, new Vector3(0f, 30f, -40f)).transform);
		Set(d, "finishCameraTargetPosition", Obj("FinishView", d.transform, new Vector3(10f, 5f, 300f)).transform);
		Obj("OutOfBounds", d.transform, tag: "collider").AddComponent<BoxCollider>();
		return d;
	}

	static Transform[] Points(string name, Transform level, int count)
	{
		var points = new Transform[count];
		// Points line up 5 apart along x from the level origin, so three points sit at 0, 5 and
		// 10.
		for (int i = 0; i < count; i++) points[i] = Obj(name + i, level, new Vector3(5f * i, 0f, 0f)).transform;
		return points;
	}

	static RCC_AIWaypointsContainer[] Waypoints(Transform level, int count)
	{
		var containers = new RCC_AIWaypointsContainer[count];
		for (int i = 0; i < count; i++)
		{
			containers[i] = Obj("Waypoints" + i, level).AddComponent<RCC_AIWaypointsContainer>();
			// Route i runs at x = 5 + 5i through z 50, 150 and 250, so route 1 sits at x 10.
			for (int w = 0; w < 3; w++) containers[i].waypoints.Add(Obj("Waypoint" + w, containers[i].transform, new Vector3(5f + 5f * i, 0f, 50f + 100f * w)).transform);
		}
		return containers;
	}

	static GameObject[] PlayerCars<T>() where T : Component, new()
	{
		var cars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			cars[i] = Car("Car" + i, "Player");
			cars[i].AddComponent<T>();
			// The template Asset returns is the same object already stored in cars[i].
			Host.Asset(cars[i]);
		}
		return cars;
	}

	static GameObject Car(string name, string tag)
	{
		var car = Obj(name, tag: tag);
		car.AddComponent<Rigidbody>();
		car.AddComponent<BoxCollider>();
		car.AddComponent<RCC_CarControllerV3>();
		return car;
	}

	// "Panel/Child" makes Child inside the panel made before it.
	static GameObject UI(string path, bool shown)
	{
		int slash = path.LastIndexOf('/');
		// A top-level object is active only when shown is true; a child is always active and is
		// hidden by its panel instead. The parent is looked up by the whole text before the last
		// slash, so only one level of nesting works. A parent that hasn't been made yet gives a
		// NullReferenceException.
		return Obj(Leaf(path), slash < 0 ? canvas : Host.Find(path.Substring(0, slash)).transform, active: slash >= 0 || shown);
	}

	/// <summary>
	/// Without a slash, LastIndexOf gives -1, so the whole path is kept.
	/// </summary>
	static string Leaf(string path) => path.Substring(path.LastIndexOf('/') + 1);

	/// <summary>
	/// Shader.Find gives a named shader for any name here, so a material always has one.
	/// </summary>
	static Material Mat(string name, string shader = "Standard") => new Material(Shader.Find(shader)) { name = name };

	static GameObject Obj(string name, Transform parent = null, Vector3 at = default, bool active = true, string tag = "Untagged")
	{
		var g = new GameObject(name) { tag = tag };
		g.transform.parent = parent;
		// Position is set after parenting, so at is relative to the parent, or a world position
		// for a top-level object.
		g.transform.localPosition = at;
		g.SetActive(active);
		return g;
	}

	// As Unity's loader does, private [SerializeField] fields included.
	static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
