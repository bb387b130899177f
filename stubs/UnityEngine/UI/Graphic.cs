// Stand-in for Unity's UnityEngine.UI.Graphic (engine stand-in; keeps its colour, draws nothing).
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		private Color m_Color = Color.white;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}
}
