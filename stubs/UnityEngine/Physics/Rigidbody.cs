// Stand-in for the Unity engine (not rebuilt here): Rigidbody state, moved by Physics.Simulate each fixed step.
namespace UnityEngine
{
	public enum ForceMode { Impulse = 1 }

	public enum RigidbodyConstraints
	{
		/// <summary>
		/// FreezeRotation is only stored, since Integrate never turns the body; the three position
		/// flags are the only ones that act here.
		/// </summary>
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112
	}

	public enum RigidbodyInterpolation { Interpolate = 1 }

	public class Rigidbody : Component
	{
		[SerializeField] float m_Mass = 1f;
		[SerializeField] float m_Drag;
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] RigidbodyConstraints m_Constraints;
		[SerializeField] RigidbodyInterpolation m_Interpolation;
		Vector3 m_Velocity;

		public float mass { get { return m_Mass; } set { m_Mass = value > 1e-7f ? value : 1e-7f; } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
		/// <summary>
		/// Stored only: this stub never smooths the transform between steps, unlike Unity's
		/// Interpolate.
		/// </summary>
		public RigidbodyInterpolation interpolation { get { return m_Interpolation; } set { m_Interpolation = value; } }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		// Impulse is the only mode the scripts use.
		public void AddForce(Vector3 force, ForceMode mode) { m_Velocity += force / m_Mass; }

		// One fixed step: gravity, drag, frozen axes, then the move.
		internal void Integrate(float step)
		{
			if (m_IsKinematic) return;
			Vector3 v = m_Velocity;
			if (m_UseGravity) v += Physics.gravity * step;
			v *= 1f / (1f + m_Drag * step);
			if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			m_Velocity = v;
			if (v.x != 0f || v.y != 0f || v.z != 0f) transform.position += v * step;
		}
	}
}
