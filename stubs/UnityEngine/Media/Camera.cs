// Stand-in for the Unity engine (not rebuilt here): Camera keeps its settings and projects points; nothing renders.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] bool m_Orthographic;
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] float m_FieldOfView = 60f;

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		// The first enabled camera tagged MainCamera on an active object.
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		static float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		// Half the view's height at distance 1 (perspective) or in world units (orthographic).
		float halfHeight { get { return m_Orthographic ? m_OrthographicSize : (float)System.Math.Tan(m_FieldOfView * System.Math.PI / 360.0); } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Quaternion r = transform.rotation;
			Vector3 d = position - transform.position;
			float x = Vector3.Dot(d, r * Vector3.right), y = Vector3.Dot(d, r * Vector3.up), z = Vector3.Dot(d, r * Vector3.forward);
			float h = m_Orthographic ? halfHeight : halfHeight * z;
			if (h == 0f) h = 1e-6f;
			return new Vector3(0.5f + x / (2f * h * aspect), 0.5f + y / (2f * h), z);
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			Quaternion r = transform.rotation;
			float sx = ((Screen.width > 0 ? pos.x / Screen.width : 0.5f) - 0.5f) * 2f * halfHeight * aspect;
			float sy = ((Screen.height > 0 ? pos.y / Screen.height : 0.5f) - 0.5f) * 2f * halfHeight;
			Vector3 offset = r * Vector3.right * sx + r * Vector3.up * sy;
			if (m_Orthographic) return new Ray(transform.position + offset, r * Vector3.forward);
			return new Ray(transform.position, (r * Vector3.forward + offset).normalized);
		}
	}
}
