// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (engine stand-in): engine messages by reflection, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectField;
		internal bool awoken, started, enabledCalled;

		public GameObject gameObject { get { return gameObjectField; } internal set { gameObjectField = value; } }
		public Transform transform { get { return gameObjectField.transform; } }

		public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;

		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				if (gameObject != null && gameObject.activeInHierarchy)
				{
					if (value) Messages.Enable(this); else Messages.Disable(this);
				}
			}
		}
		public bool isActiveAndEnabled { get { return enabledField && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		internal Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine, methodName);
			coroutines.Add(co);
			co.Resume(Coroutine.Phase.Now);
			return co;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return StartCoroutine(routine, methodName);
		}
		public void StopCoroutine(string methodName) { foreach (var co in coroutines.Where(c => c.methodName == methodName).ToList()) co.Stop(); }
		/// <summary>
		/// Scripts cannot call this here because it is internal, while Unity's
		/// MonoBehaviour.StopAllCoroutines is public.
		/// </summary>
		internal void StopAllCoroutines() { foreach (var co in coroutines.ToList()) co.Stop(); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A running coroutine: a stack of enumerators resumed by the frame driver.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Now, Update, EndOfFrame }
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		Phase waitPhase = Phase.Update;
		float waitUntil;
		Coroutine waitFor;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		/// <summary>Runs the coroutine on when it waits for this phase and its wait is over.</summary>
		internal void Resume(Phase phase)
		{
			if (done) return;
			if (phase != Phase.Now)
			{
				if (phase != waitPhase) return;
				if (Time.time + 1e-5f < waitUntil) return;
				if (waitFor != null && !waitFor.done) return;
			}
			waitFor = null;
			waitUntil = 0;
			while (stack.Count > 0)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waitPhase = y is WaitForEndOfFrame ? Phase.EndOfFrame : Phase.Update;
				if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
				if (y is Coroutine c) waitFor = c;
				return;
			}
			Stop();
		}
	}

	/// <summary>Engine messages found by reflection, as Unity calls them: the most derived declaration wins.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		public static MethodInfo FindMethod(Type type, string name)
		{
			lock (cache)
			{
				if (cache.TryGetValue((type, name), out var m)) return m;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
					if (m != null) break;
				}
				cache[(type, name)] = m;
				return m;
			}
		}

		public static void Call(Component c, string name, params object[] args)
		{
			var m = FindMethod(c.GetType(), name);
			if (m == null) return;
			var ps = m.GetParameters();
			object[] a = ps.Length == 0 ? null : args.Length >= ps.Length ? args.Take(ps.Length).ToArray() : ps.Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
			try
			{
				var r = m.Invoke(c, a);
				if (r is IEnumerator e && c is MonoBehaviour mb && (name == "Start" || name == "OnApplicationPause")) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}

		/// <summary>A component added to an active object: Awake, then OnEnable.</summary>
		public static void Added(Component c)
		{
			Awake(c);
			if (c is Behaviour b && b.enabledField && !c.destroyed && c.gameObject.activeInHierarchy) Enable(b);
		}

		static void Awake(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			Call(c, "Awake");
		}

		public static void Enable(Behaviour b)
		{
			if (b.enabledCalled) return;
			b.enabledCalled = true;
			Call(b, "OnEnable");
		}

		public static void Disable(Behaviour b)
		{
			if (!b.enabledCalled) return;
			b.enabledCalled = false;
			Call(b, "OnDisable");
		}

		/// <summary>The object's active-in-hierarchy state changed: Awake / OnEnable or OnDisable down the tree.</summary>
		public static void ActivationChanged(GameObject go, bool active)
		{
			foreach (var o in go.SelfAndDescendants())
			{
				if (!IsUnder(o, go)) continue;
				foreach (var c in o.components.ToArray())
				{
					if (c.destroyed) continue;
					if (active)
					{
						if (!o.activeInHierarchy) break;
						Added(c);
					}
					else
					{
						if (c is Behaviour b) Disable(b);
						if (c is MonoBehaviour mb) mb.StopAllCoroutines();
					}
				}
			}
		}

		static bool IsUnder(GameObject o, GameObject top)
		{
			for (Transform t = o.transform; t != null && t.gameObject != top; t = t.parent)
				if (!t.gameObject.activeSelf) return false;
			return true;
		}

		public static void Destroyed(Component c, bool active)
		{
			if (c.destroyed) return;
			if (active && c is Behaviour b) Disable(b);
			if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
		}
	}
}
