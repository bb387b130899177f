// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T>): listeners kept in memory.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Listeners are called in the order they were added; a call works on a snapshot,
	/// so listeners added while it runs take effect from the next call.</summary>
	public class UnityEvent
	{
		private readonly List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { if (call != null) m_Calls.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in m_Calls.ToArray())
				call();
		}
	}

	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { if (call != null) m_Calls.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_Calls.ToArray())
				call(arg0);
		}
	}
}
