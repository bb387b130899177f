// Stand-in for Unity's UnityEngine.SceneManagement (engine stand-in): a scene named "<number>_<Class>" is a root object running that class,
// plus the objects Resources/Wiring.txt lists for it; there are no scene files.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();
		/// <summary>Scenes loaded now, in load order (stand-in's record for the host).</summary>
		public static readonly List<string> Loaded = new List<string>();

		static SceneManager() { Engine.Resetting += () => { pending.Clear(); Loaded.Clear(); }; }

		/// <summary>The load happens at the end of this frame, as Unity's does.</summary>
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			SceneType(sceneName);
			pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
		}

		public static bool UnloadScene(string sceneName)
		{
			if (!Loaded.Contains(sceneName)) return false;
			Loaded.Remove(sceneName);
			foreach (var go in World.Roots.Where(r => r.scene == sceneName).ToList()) Object.Destroy(go);
			return true;
		}

		static Type SceneType(string sceneName)
		{
			string cls = sceneName.Contains("_") ? sceneName.Substring(sceneName.IndexOf('_') + 1) : sceneName;
			var t = Wiring.ComponentType(cls);
			if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t)) return t;
			throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded: no class " + cls);
		}

		internal static void ProcessLoads()
		{
			while (pending.Count > 0)
			{
				var p = pending[0];
				pending.RemoveAt(0);
				if (p.Value == LoadSceneMode.Single)
				{
					foreach (var go in World.Roots.Where(r => r.scene != World.DontDestroyScene).ToList()) World.DestroyNow(go);
					Loaded.Clear();
					World.ActiveScene = p.Key;
				}
				Loaded.Add(p.Key);
				World.LoadingScene = p.Key;
				try
				{
					Wiring.MakeObject(SceneType(p.Key), p.Key);
					foreach (var t in Wiring.SceneObjects(p.Key)) Wiring.MakeObject(t, p.Key);
				}
				finally { World.LoadingScene = null; }
			}
		}
	}
}
