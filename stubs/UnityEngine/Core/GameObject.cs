// Stand-in for Unity's UnityEngine.GameObject (engine stand-in): components, activation with OnEnable / OnDisable down the tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool isAsset;
		internal string scene;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false, false)
		{
			World.Register(this, World.ActiveScene);
		}
		internal GameObject(string name, bool rect, bool detached)
		{
			this.name = name;
			var tr = rect ? new RectTransform() : new Transform();
			tr.gameObject = this;
			components.Add(tr);
			isAsset = detached;
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && !isAsset && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			bool now = activeInHierarchy;
			if (was != now) Messages.ActivationChanged(this, now);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			if (type == typeof(RectTransform) || typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform))
				{
					var rt = new RectTransform();
					rt.gameObject = this;
					rt.CopyLocal(transform);
					rt.TakeOver(transform);
					components[0] = rt;
				}
				return transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) Messages.Added(c);
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			Messages.Destroyed(c, activeInHierarchy);
			components.Remove(c);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return SelfAndDescendants().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();
		}
		/// <summary>
		/// This stub searches inactive parents too. Unity's GetComponentInParent skips inactive
		/// GameObjects unless includeInactive is true.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}


		internal List<GameObject> SelfAndDescendants()
		{
			var all = new List<GameObject>();
			CollectTree(all, false);
			return all;
		}

		/// <summary>This object and its descendants in hierarchy order; with activeOnly, only those active in hierarchy.</summary>
		internal void CollectTree(List<GameObject> into, bool activeOnly)
		{
			if (activeOnly && !activeSelfField) return;
			into.Add(this);
			var children = transform.children;
			for (int i = 0; i < children.Count; i++) children[i].gameObject.CollectTree(into, activeOnly);
		}

		/// <summary>Runs OnDisable / OnDestroy down the tree and marks everything destroyed.</summary>
		internal void DestroyTree(bool messages = true)
		{
			if (destroyed) return;
			bool active = activeInHierarchy;
			foreach (var child in transform.children.ToArray()) child.gameObject.DestroyTree(messages);
			foreach (var c in components.ToArray())
			{
				if (messages) Messages.Destroyed(c, active);
				else c.destroyed = true;
			}
			destroyed = true;
		}
	}
}
