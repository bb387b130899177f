// Stand-in for Unity's UnityEngine.UI.Selectable: interactable, and selecting itself on a pointer press.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour, IPointerDownHandler
	{
		private bool m_Interactable = true;

		/// <summary>Turning it off also clears the selection if this object is selected.</summary>
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				m_Interactable = value;
				EventSystem system = EventSystem.current;
				if (!value && system != null && system.currentSelectedGameObject == gameObject)
					system.SetSelectedGameObject(null);
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			EventSystem system = EventSystem.current;
			if (interactable && system != null)
				system.SetSelectedGameObject(gameObject);
		}
	}
}
