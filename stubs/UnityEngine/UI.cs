// Stand-in for the Unity engine's UI and scene modules (not Unity's code): text and image components
// that only keep what is set, and the scene manager, which records the scene asked for and has the
// host load it at the end of the frame.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
		public Color color = new Color(0.19607843f, 0.19607843f, 0.19607843f);
		public int fontSize = 14;
	}

	public class Image : Component
	{
		public float fillAmount = 1f;
		public Color color = Color.white;
		public Sprite sprite;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public readonly string name;
		public readonly int buildIndex;

		public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
	}

	public static class SceneManager
	{
		internal static Scene active;

		public static void LoadScene(int sceneBuildIndex) => LoadScene(Host.BuildScenes[sceneBuildIndex]);

		public static void LoadScene(string sceneName)
		{
			active = new Scene(sceneName, System.Array.IndexOf(Host.BuildScenes, sceneName));
			Host.pendingScene = sceneName;
		}

		public static Scene GetActiveScene() => active;
		public static Scene GetSceneAt(int index) => active;
	}
}
