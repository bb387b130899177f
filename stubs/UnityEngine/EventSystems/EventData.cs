// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData / PointerEventData (engine stand-in; no raycasts).
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		private readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			m_EventSystem = eventSystem;
		}

		/// <summary>The event system's selected object, as in Unity.</summary>
		public GameObject selectedObject
		{
			get { return m_EventSystem.currentSelectedGameObject; }
			set { m_EventSystem.SetSelectedGameObject(value); }
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) {}

		public Vector2 delta { get; set; }
	}
}
