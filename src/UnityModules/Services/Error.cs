namespace UnityModules.Services
{
    /// <summary>
    /// Typed error of a result; None is the default of a result that has no mapped error.
    /// </summary>
    public enum Error
    {
        None,
        InternetConnection,
        ServiceNotAvailable,
        MissingData,
        InvalidToken,
        WrongDataPassed,
        Conflict,
        AlreadyFriends,
        AlreadyRequested,
        NoFriendRequestFound,
        InvalidDisplayName,
        DisplayNameNotAvailable,
        RequestNotFound,
        NoChallengerFound,
        AlreadyResponded
    }
}
