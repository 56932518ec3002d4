// Stand-in for the Unity engine (not rebuilt here): UI graphics (Graphic, Text, Image) keep their state, nothing is drawn.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Text : Graphic
	{
		string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : Graphic
	{
		float m_FillAmount = 1f;

		public Sprite sprite { get; set; }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value; } }
	}
}
