// Stand-in for Unity's UnityEngine.UI.Dropdown: its options and chosen value, with onValueChanged (no list shown).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text { get; set; }
		}

		public class DropdownEvent : UnityEvent<int> {}

		private List<OptionData> m_Options = new List<OptionData>();
		private int m_Value;
		private DropdownEvent m_OnValueChanged = new DropdownEvent();

		public List<OptionData> options
		{
			get { return m_Options; }
			set { m_Options = value; }
		}

		/// <summary>Kept within the options; a change fires onValueChanged. Ignored while there are no options.</summary>
		public int value
		{
			get { return m_Value; }
			set
			{
				if (m_Options.Count == 0)
					return;
				int newValue = Mathf.Clamp(value, 0, m_Options.Count - 1);
				if (newValue == m_Value)
					return;
				m_Value = newValue;
				m_OnValueChanged.Invoke(m_Value);
			}
		}
	}
}
