// Stand-in for Unity's UnityEngine.UI.ToggleGroup: keeps at most one of its toggles on.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class ToggleGroup : MonoBehaviour
	{
		private bool m_AllowSwitchOff;

		public bool allowSwitchOff
		{
			get { return m_AllowSwitchOff; }
			set { m_AllowSwitchOff = value; }
		}

		// The members: the active and enabled toggles whose group is this one.
		private List<Toggle> Members()
		{
			List<Toggle> list = new List<Toggle>();
			foreach (Toggle toggle in FindObjectsOfType<Toggle>())
			{
				if (toggle != null && toggle.group == this && toggle.isActiveAndEnabled)
					list.Add(toggle);
			}
			return list;
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			return Members().FindAll(t => t.isOn);
		}

		internal bool AnyOtherToggleOn(Toggle toggle)
		{
			return Members().Exists(t => t != toggle && t.isOn);
		}

		internal void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle other in Members())
			{
				if (other != toggle)
					other.isOn = false;
			}
		}
	}
}
