// Stand-in for Unity's UnityEngine.UI.Image (engine stand-in; keeps its sprite and colour, draws nothing).
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		private Sprite m_Sprite;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}
	}
}
