// Stand-in for the Unity engine (not rebuilt here): Canvas, TextMesh, IMGUI style types and the Android Java bridge, as plain state.
namespace UnityEngine
{
	public class Canvas : Behaviour { }

	public class TextMesh : Component
	{
		[SerializeField] string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value; } }
	}

	public enum TextAnchor { UpperLeft = 0 }

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public GUIStyleState normal { get; } = new GUIStyleState();
	}

	public static class GUILayout
	{
		public static void Space(float pixels) { }
	}

	// There is no Java VM: calls do nothing and return the type's default.
	public class AndroidJavaObject
	{
		public void Call(string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}
