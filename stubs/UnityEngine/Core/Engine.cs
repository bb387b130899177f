// Engine stand-in's frame driver (the stand-in's own API, not Unity's) with Unity's Time, Input, Screen, Application and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Drives the world: reset, frames of 1/60 s, runs for a time or until a condition.</summary>
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		public static event Action Resetting;
		public static event Action PreUpdate;
		public static event Action PostUpdate;
		public static bool QuitRequested { get; internal set; }
		static readonly List<Action> nextFrame = new List<Action>();

		/// <summary>Runs the action at the start of the next frame, as an outside service's answer comes; a reset drops it.</summary>
		internal static void NextFrame(Action action) { nextFrame.Add(action); }

		/// <summary>A fresh world: all objects gone, the clock at zero, data and save folders set.</summary>
		public static void Reset(string dataPath = null, string persistentDataPath = null)
		{
			World.Clear();
			Time.Reset();
			Input.Reset();
			QuitRequested = false;
			nextFrame.Clear();
			Debug.logger.logEnabled = true;
			Application.dataPath = Path.GetFullPath(dataPath ?? FindSourceFolder());
			Application.persistentDataPath = Path.GetFullPath(persistentDataPath ?? Path.Combine(Path.GetTempPath(), "game-save"));
			Directory.CreateDirectory(Application.persistentDataPath);
			Application.OpenedURLs.Clear();
			Resources.Reset();
			Resetting?.Invoke();
		}

		static string FindSourceFolder()
		{
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
				if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj"))) return Path.Combine(dir.FullName, "src");
			return Path.Combine(Directory.GetCurrentDirectory(), "src");
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		public static void RunFor(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			Step(frames);
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			float end = Time.time + maxSeconds;
			while (!done())
			{
				if (Time.time >= end || QuitRequested) return false;
				Frame();
			}
			return true;
		}

		static void Frame()
		{
			Time.Advance(FrameTime);
			Raise(PreUpdate);
			var answers = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (var answer in answers) answer();
			foreach (var c in Live()) if (IsRunning(c)) Messages.Call(c, "FixedUpdate");
			foreach (var c in Live())
				if (IsRunning(c) && !c.started)
				{
					c.started = true;
					Messages.Call(c, "Start");
				}
			Send("Update");
			Resume(Coroutine.Phase.Update);
			Raise(PostUpdate);
			Send("LateUpdate");
			Send("OnGUI");
			Resume(Coroutine.Phase.EndOfFrame);
			World.ProcessDestroyQueue();
			SceneManagement.SceneManager.ProcessLoads();
			Input.EndFrame();
		}

		/// <summary>A message to every running component that has started.</summary>
		static void Send(string message)
		{
			foreach (var c in Live()) if (IsRunning(c) && c.started) Messages.Call(c, message);
		}

		static void Resume(Coroutine.Phase phase)
		{
			foreach (var mb in Live().OfType<MonoBehaviour>())
				foreach (var co in mb.coroutines.ToList()) co.Resume(phase);
		}

		/// <summary>Each handler on its own: a throw is logged, as Unity logs one from a script's Update.</summary>
		static void Raise(Action hook)
		{
			if (hook == null) return;
			foreach (Action a in hook.GetInvocationList())
				try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		static List<Component> Live()
		{
			var objects = new List<GameObject>();
			foreach (var root in World.Roots) if (!root.isAsset && !root.destroyed) root.CollectTree(objects, true);
			var live = new List<Component>();
			foreach (var go in objects)
				foreach (var c in go.components) if (c is Behaviour) live.Add(c);
			return live;
		}

		static bool IsRunning(Component c) { return !c.destroyed && ((Behaviour)c).isActiveAndEnabled; }

		/// <summary>Raises OnApplicationPause on every live component (the host going to or from the background).</summary>
		public static void Pause(bool paused)
		{
			foreach (var c in Live()) Messages.Call(c, "OnApplicationPause", paused);
		}

		/// <summary>As Unity quits: OnApplicationQuit to every live component, then every live object disabled and destroyed.</summary>
		internal static void Quit()
		{
			foreach (var c in Live()) Messages.Call(c, "OnApplicationQuit");
			QuitRequested = true;
			foreach (var root in World.Roots.ToArray()) World.DestroyNow(root);
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		internal static void Reset() { time = 0; deltaTime = 0; }
		internal static void Advance(float dt) { deltaTime = dt; time += dt; }
	}

	/// <summary>Mouse / touch state, set by the host before each frame.</summary>
	public static class Input
	{
		static bool held, wasHeld;
		public static Vector3 mousePosition { get; private set; }
		public static bool multiTouchEnabled = true;

		/// <summary>The host's pointer for the next frame (stand-in's own API).</summary>
		public static void SetPointer(Vector2 position, bool pressed)
		{
			mousePosition = new Vector3(position.x, position.y, 0);
			held = pressed;
		}

		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
		/// <summary>The host has a pointer and no keyboard.</summary>
		public static bool GetKey(KeyCode key) { return false; }
		internal static void EndFrame() { wasHeld = held; }
		internal static void Reset() { held = wasHeld = false; mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class Application
	{
		public static string dataPath { get; internal set; }
		public static string persistentDataPath { get; internal set; }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English; }
		}
		public static int targetFrameRate = -1;
		/// <summary>Addresses opened, in order (stand-in's record for the host).</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static void OpenURL(string url) { OpenedURLs.Add(url); }
		public static void Quit() { Engine.Quit(); }
	}

	public interface ILogger
	{
		bool logEnabled { get; set; }
	}

	public static class Debug
	{
		sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; }
		public static ILogger logger { get; } = new Logger();
		/// <summary>Where log lines go (standard output by default).</summary>
		public static TextWriter Output = Console.Out;

		static void Write(string kind, object message)
		{
			if (logger.logEnabled) Output.WriteLine(kind + message);
		}
		public static void Log(object message) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		/// <summary>Exceptions are always written: a script's throw must not pass unseen.</summary>
		public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); Exceptions.Add(e); }
		/// <summary>Exceptions thrown inside scripts' messages and coroutines (stand-in's record).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
	}
}
