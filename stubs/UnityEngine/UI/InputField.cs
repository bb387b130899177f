// Stand-in for Unity's UnityEngine.UI.InputField: its text, onValueChanged and onEndEdit (no keyboard).
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> {}
		public class SubmitEvent : UnityEvent<string> {}

		private string m_Text = string.Empty;
		private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		private SubmitEvent m_OnEndEdit = new SubmitEvent();

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		/// <summary>Never null (null is kept as empty); a change fires onValueChanged.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				string newText = value ?? string.Empty;
				if (m_Text == newText)
					return;
				m_Text = newText;
				m_OnValueChanged.Invoke(m_Text);
			}
		}
	}
}
