// Stand-in for Unity's UnityEngine.EventSystems.EventSystem and its touch input module (engine stand-in; the host taps objects, no raycasts).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		// Enabled event systems; the first one is current, as in Unity.
		private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
		private static bool s_Hooked;

		[NonSerialized] private GameObject m_CurrentSelected;

		private static void Hook()
		{
			if (s_Hooked)
				return;
			s_Hooked = true;
			Engine.Resetting += () => s_Systems.Clear();
			Engine.PreUpdate += DeselectOnScreenPress;
		}

		public static EventSystem current
		{
			get
			{
				Hook();
				s_Systems.RemoveAll(s => s == null);
				return s_Systems.Count > 0 ? s_Systems[0] : null;
			}
			set
			{
				Hook();
				s_Systems.Remove(value);
				if (value != null)
					s_Systems.Insert(0, value);
			}
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected != null ? m_CurrentSelected : null; }
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			m_CurrentSelected = selected;
		}

		private void OnEnable()
		{
			Hook();
			if (!s_Systems.Contains(this))
				s_Systems.Add(this);
		}

		private void OnDisable()
		{
			s_Systems.Remove(this);
		}

		// A press on the screen reaches no UI object here (UI is only reached through Tap), so, as
		// Unity's input module does for a press over nothing selectable, it clears the selection.
		private static void DeselectOnScreenPress()
		{
			if (s_Systems.Count == 0 || !Input.GetMouseButtonDown(0))
				return;
			EventSystem system = current;
			if (system != null)
				system.SetSelectedGameObject(null);
		}

		// ---- Host API (not Unity's): what the touch input module does for one finger. ----

		/// <summary>
		/// A press and release on target, as Unity's input module sends them for a touch over it:
		/// the selection is cleared unless target's selectable is the selected one; pointer enter to
		/// target and each parent; pointer down to the first object upward that handles it (else the
		/// first that handles click); pointer up to that object; click to it when it is also the
		/// first click handler upward from target. Nothing happens for an inactive target.
		/// </summary>
		public static void Tap(GameObject target)
		{
			if (target == null || !target.activeInHierarchy)
				return;
			EventSystem system = current;
			if (system == null)
				system = new GameObject("EventSystem").AddComponent<EventSystem>();

			PointerEventData data = new PointerEventData(system);
			data.delta = Vector2.zero;

			// Press.
			if (GetEventHandler<UI.Selectable>(target) != system.currentSelectedGameObject)
				system.SetSelectedGameObject(null);
			for (Transform t = target.transform; t != null; t = t.parent)
				Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));
			GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data));
			if (pressed == null)
				pressed = GetEventHandler<IPointerClickHandler>(target);

			// Release.
			if (pressed == null)
				return;
			Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
			if (pressed == GetEventHandler<IPointerClickHandler>(target))
				Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
		}

		/// <summary>
		/// Typing into the InputField on target (or its nearest parent with one): sets its text
		/// (onValueChanged) and ends the edit (onEndEdit). Nothing happens if the field is
		/// inactive or not interactable. On a Dropdown it picks the option with that text
		/// (onValueChanged when the value changes).
		/// </summary>
		public static void Type(GameObject target, string text)
		{
			if (target == null || !target.activeInHierarchy)
				return;
			UI.Dropdown dropdown = target.GetComponentInParent<UI.Dropdown>();
			if (dropdown != null && dropdown.isActiveAndEnabled && dropdown.interactable)
			{
				int index = dropdown.options.FindIndex(o => o.text == text);
				if (index >= 0)
					dropdown.value = index;
				return;
			}
			UI.InputField field = target.GetComponentInParent<UI.InputField>();
			if (field == null || !field.isActiveAndEnabled || !field.interactable)
				return;
			field.text = text;
			field.onEndEdit.Invoke(field.text);
		}

		// Components that get an event: alive and, for a Behaviour, active and enabled.
		private static List<T> Handlers<T>(GameObject go) where T : class
		{
			List<T> list = new List<T>();
			if (go == null)
				return list;
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c == null || !(c is T))
					continue;
				Behaviour b = c as Behaviour;
				if (b != null && !b.isActiveAndEnabled)
					continue;
				list.Add(c as T);
			}
			return list;
		}

		private static bool Execute<T>(GameObject go, Action<T> call) where T : class
		{
			List<T> handlers = Handlers<T>(go);
			foreach (T handler in handlers)
			{
				// As in Unity, a handler that throws is logged and the others still run.
				try
				{
					call(handler);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		private static GameObject GetEventHandler<T>(GameObject root) where T : class
		{
			for (Transform t = root.transform; t != null; t = t.parent)
			{
				if (Handlers<T>(t.gameObject).Count > 0)
					return t.gameObject;
			}
			return null;
		}

		private static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> call) where T : class
		{
			for (Transform t = root.transform; t != null; t = t.parent)
			{
				if (Execute(t.gameObject, call))
					return t.gameObject;
			}
			return null;
		}
	}
}
