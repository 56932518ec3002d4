// Stand-in for the Unity engine (not rebuilt here): colliders as axis-aligned boxes, and the Collision data sent to scripts.
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		// The Rigidbody on this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		// World-space box (rotation ignored); false for a collider with no volume.
		internal virtual bool GetBounds(out Vector3 min, out Vector3 max)
		{
			min = max = Vector3.zero;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override bool GetBounds(out Vector3 min, out Vector3 max)
		{
			Vector3 ls = transform.lossyScale;
			Vector3 scale = new Vector3(Mathf.Abs(ls.x), Mathf.Abs(ls.y), Mathf.Abs(ls.z));
			Vector3 c = transform.position + Vector3.Scale(m_Center, scale);
			Vector3 half = Vector3.Scale(new Vector3(Mathf.Abs(m_Size.x), Mathf.Abs(m_Size.y), Mathf.Abs(m_Size.z)), scale) * 0.5f;
			min = c - half;
			max = c + half;
			return true;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
	}

	public class Collision
	{
		public Collider collider { get; set; }
		public GameObject gameObject { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Vector3 impulse { get; set; }
	}
}
