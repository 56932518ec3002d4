// Stand-in for the Facebook SDK for Unity (not rebuilt here): the signed-in user's access token.
namespace Facebook.Unity
{
	public class AccessToken
	{
		// Null while nobody is signed in.
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }

		internal AccessToken(string tokenString)
		{
			TokenString = tokenString;
		}
	}
}
