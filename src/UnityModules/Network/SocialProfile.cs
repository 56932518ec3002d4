namespace UnityModules.Network
{
    /// <summary>
    /// A player's profile on a social platform: its id there, shown name and avatar URL.
    /// </summary>
    public class SocialProfile
    {
        public string ProfileId;
        public string DisplayName;
        public string Avatar;
    }
}
