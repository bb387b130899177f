// Stand-in for Unity's UnityEngine.UI.Text (engine stand-in; keeps its string and font settings, draws nothing).
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		private string m_Text = string.Empty;
		private Font m_Font;
		private int m_FontSize = 14;
		private float m_LineSpacing = 1f;

		/// <summary>Never null: null is kept as the empty string, as in Unity.</summary>
		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public float lineSpacing
		{
			get { return m_LineSpacing; }
			set { m_LineSpacing = value; }
		}
	}
}
