// Stand-in for the Facebook SDK for Unity's example scaffolding (not rebuilt here): platform facts.
namespace Facebook.Unity.Example
{
	public static class Constants
	{
		// The game runs as on a phone.
		public static bool IsMobile { get { return true; } }
	}
}
