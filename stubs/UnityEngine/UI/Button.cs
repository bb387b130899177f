// Stand-in for Unity's UnityEngine.UI.Button: a click runs onClick while active, enabled and interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent {}

		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!isActiveAndEnabled || !interactable)
				return;
			m_OnClick.Invoke();
		}
	}
}
