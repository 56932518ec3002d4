namespace UnityModules.Services
{
    /// <summary>
    /// The answer to a challenge; sent to the server by member name.
    /// </summary>
    public enum ChallengeRequestType
    {
        Accept,
        Reject
    }
}
