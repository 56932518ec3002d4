// Stand-in for the Unity engine (not rebuilt here): Ray.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 dir;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

		public Vector3 origin { get; set; }
		public Vector3 direction => dir;
	}
}
