// Stand-in for Unity's UnityEngine.Object (engine stand-in): names, Instantiate as a deep copy, Destroy at the end of the frame, Unity's destroyed-equals-null rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public string name
		{
			get { return this is Component c && c.gameObject is GameObject go ? go.name : objectName; }
			set { if (this is Component c && c.gameObject is GameObject go) go.name = value; else objectName = value; }
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// This stub writes only the short type name, as "Cube (GameObject)". Unity writes the
		/// namespace-qualified name, as "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation); }

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var copy = (Object)original.MemberwiseClone();
				copy.objectName = original.objectName + "(Clone)";
				return copy;
			}
			GameObject made = Copier.CopyTree(source, out var map);
			made.name = source.name + "(Clone)";
			if (position.HasValue) made.transform.position = position.Value;
			if (rotation.HasValue) made.transform.rotation = rotation.Value;
			World.Register(made, World.ActiveScene);
			made.transform.parentChanged(false);
			return original is GameObject ? made : map[original];
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			World.QueueDestroy(obj, Time.time + t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Unity logs a warning when the target is not a root object or a component on one.
			// This stub logs nothing and moves the whole root tree.
			if (go != null) go.transform.root.gameObject.scene = World.DontDestroyScene;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return World.Find(type, false).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return World.Find(typeof(T), false).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) { return World.Find(type, false).ToArray(); }
	}

	/// <summary>The stand-in's world: every live root object, scenes, the destroy queue.</summary>
	internal static class World
	{
		public const string DontDestroyScene = "DontDestroyOnLoad";
		public static readonly List<GameObject> Roots = new List<GameObject>();
		public static string ActiveScene = "";
		public static string LoadingScene;
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();

		public static void Register(GameObject go, string scene)
		{
			foreach (var o in go.SelfAndDescendants()) { o.scene = LoadingScene ?? scene; o.isAsset = false; }
			if (go.transform.parent == null && !Roots.Contains(go)) Roots.Add(go);
		}

		public static List<GameObject> AllObjects()
		{
			var all = new List<GameObject>();
			foreach (var root in Roots) root.CollectTree(all, false);
			return all;
		}

		/// <summary>Components of the type; with includeInactive also those on inactive or still-loading objects.</summary>
		public static IEnumerable<Object> Find(Type type, bool includeInactive)
		{
			foreach (var go in AllObjects())
			{
				if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type == typeof(GameObject)) { yield return go; continue; }
				foreach (var c in go.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		public static void QueueDestroy(Object obj, float at) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, at)); }

		public static void ProcessDestroyQueue()
		{
			var due = destroyQueue.Where(p => p.Value <= Time.time + 1e-5f).ToList();
			foreach (var p in due) destroyQueue.Remove(p);
			foreach (var p in due) if (p.Key) DestroyNow(p.Key);
		}

		public static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				go.DestroyTree();
				go.transform.DetachFromParent();
				Roots.Remove(go);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform here destroys its whole GameObject. Unity refuses to
				// destroy a Transform and logs an error instead.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				c.gameObject.RemoveComponent(c);
			}
			else obj.destroyed = true;
		}

		public static void Clear()
		{
			foreach (var go in Roots.ToArray()) go.DestroyTree(false);
			Roots.Clear();
			destroyQueue.Clear();
			ActiveScene = "";
			LoadingScene = null;
		}
	}

	/// <summary>Deep copy of a GameObject tree for Instantiate: references inside the copy point at the copy.</summary>
	internal static class Copier
	{
		public static GameObject CopyTree(GameObject source, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject made = CopyObjects(source, null, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			return made;
		}

		static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(source.name, source.transform is RectTransform, true);
			go.activeSelfField = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.CopyLocal(source.transform);
			if (parent != null) go.transform.AttachTo(parent);
			foreach (var c in source.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (var child in source.transform.children)
				CopyObjects(child.gameObject, go.transform, map, pairs);
			return go;
		}

		public static bool IsEngineType(Type t) { return t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("DG.") || t.Namespace.StartsWith("GoogleMobileAds")); }

		public static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !engine) continue;
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
				}
			}
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (var f in SerializedFields(from.GetType()))
			{
				if (f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(Behaviour)) continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
			}
			if (to is Behaviour b) b.enabledField = ((Behaviour)from).enabledField;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || depth > 8) return value;
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			if (value is Delegate d)
			{
				var calls = d.GetInvocationList();
				Delegate result = null;
				foreach (var call in calls)
				{
					var target = call.Target is Object to && map.TryGetValue(to, out var m) ? m : call.Target is Wiring.Relay r ? r.CopyFor(map) : call.Target;
					var one = ReferenceEquals(target, call.Target) ? call : Delegate.CreateDelegate(call.GetType(), target, call.Method);
					result = Delegate.Combine(result, one);
				}
				return result;
			}
			if (value is Array arr)
			{
				var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			// Unity does not serialize dictionaries, so in Unity an instantiated clone keeps the
			// dictionary its own initializer made. Here the clone shares the original's dictionary
			// instance.
			if (value is IDictionary) return value;
			if (t.IsDefined(typeof(SerializableAttribute)) || IsEngineType(t))
			{
				var copy = Activator.CreateInstance(t, true);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}
	}
}
