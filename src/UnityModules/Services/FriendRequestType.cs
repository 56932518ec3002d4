namespace UnityModules.Services
{
    /// <summary>
    /// The answer to a friend request; sent to the server by member name.
    /// </summary>
    public enum FriendRequestType
    {
        Accept,
        Reject
    }
}
