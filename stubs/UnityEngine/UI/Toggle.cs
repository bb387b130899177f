// Stand-in for Unity's UnityEngine.UI.Toggle: isOn, its group, onValueChanged, and flipping on a click.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> {}

		private bool m_IsOn;
		private ToggleGroup m_Group;
		private ToggleEvent m_OnValueChanged = new ToggleEvent();

		/// <summary>
		/// A toggle belongs to its group while it is active and enabled. Joining a group while on
		/// turns the group's other toggles off.
		/// </summary>
		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				ToggleGroup old = m_Group;
				m_Group = value;
				if (value != null && value != old && m_IsOn && isActiveAndEnabled)
					value.NotifyToggleOn(this);
			}
		}

		/// <summary>
		/// A change fires onValueChanged. Turning on turns the group's other toggles off (each fires
		/// its own onValueChanged) before this one fires. Turning off is refused while this is the
		/// only toggle on in an active group that does not allow switching off.
		/// </summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				bool inGroup = m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled;
				if (!value && inGroup && !m_Group.allowSwitchOff && !m_Group.AnyOtherToggleOn(this))
					return;
				m_IsOn = value;
				if (value && inGroup)
					m_Group.NotifyToggleOn(this);
				m_OnValueChanged.Invoke(m_IsOn);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!isActiveAndEnabled || !interactable)
				return;
			isOn = !isOn;
		}
	}
}
