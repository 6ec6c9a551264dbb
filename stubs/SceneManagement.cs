// Stand-in for the engine's scene loading and UI: a scene is its build index, and the host builds its
// objects on sceneLoaded. Texts and images hold what they would draw.
using System;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
		public string name { get { return buildIndex.ToString(); } }
	}

	public static class SceneManager
	{
		public static event Action<Scene> sceneLoaded;
		static int active = -1, next = -1;
		static AsyncOperation loading;

		public static Scene GetActiveScene() { return new Scene { buildIndex = active }; }
		public static void LoadScene(string sceneName) { LoadScene(int.Parse(sceneName)); }

		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadScene(int sceneBuildIndex)
		{
			next = sceneBuildIndex;
			loading = null;
		}

		/// <summary>Progress rises a quarter a frame up to 0.9, then the scene loads.</summary>
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			next = sceneBuildIndex;
			return loading = new AsyncOperation();
		}

		internal static void EndOfFrame()
		{
			if (next < 0)
				return;
			if (loading != null && loading.progress < 0.9f)
			{
				loading.progress = Math.Min(0.9f, loading.progress + 0.25f);
				return;
			}
			Engine.Unload();
			active = next;
			next = -1;
			if (loading != null)
			{
				loading.progress = 1f;
				loading.isDone = true;
				loading = null;
			}
			sceneLoaded?.Invoke(GetActiveScene());
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public Color color = Color.white;
		public float fillAmount = 1f;
		public int fillOrigin;
		public Sprite sprite;
	}
}

namespace UnityEngine.Advertisements
{
}
