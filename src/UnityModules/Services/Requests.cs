/*
 * Data shapes for requests sent to a backend service and the results it returns: login, logout,
 * account info, display name, player search and challenges, player data, and saving or loading
 * synchronized data. Requests expose settable properties while results use public fields; the
 * types hold no behaviour beyond their parameterless constructors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Facebook.Unity;
using UnityEngine;

namespace UnityModules.Services
{
    public class LoginWithCustomIDRequest : request
    {
        public LoginWithCustomIDRequest()
            : base() { }
        /// <summary>
        /// CustomId and GPGSId are inherited by the platform and Facebook login requests.
        /// </summary>
        public string CustomId { get; set; }
        public string GPGSId { get; set; }
    }
    public class LoginWithPlatformRequest : LoginWithCustomIDRequest
    {
        public LoginWithPlatformRequest()
            : base() { }
        public string ProfileId { get; set; }
        public string Avatar { get; set; }
        public string Fullname  { get; set; }
    }
    /// <summary>
    /// Adds no members, so it carries exactly the fields of LoginWithPlatformRequest and differs
    /// only by type.
    /// </summary>
    public class LoginWithFacebookRequest : LoginWithPlatformRequest
    {
        public LoginWithFacebookRequest()
            : base() { }
    }

    public class LoginResult : result
    {
        public bool NewlyCreated;
        public string Token;
        /// <summary>
        /// DateTime is a value type, so an unset LastLoginTime is DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime LastLoginTime;

        public string PlayerID;
        public string Avatar;
        public string DisplayName;

        public string[] Notes;
        public bool ShouldSaveToOurServers;
    }

    public class LogoutResult : result
    {
        public string PlayerID;
        public string Avatar;
        public string DisplayName;
    }

    public class GetAccountInfoResult : result
    {
        public string Username;
        public string DisplayName;
    }

    /// <summary>
    /// The base constructor still runs implicitly here, although base() is not written out.
    /// </summary>
    public class GetAccountInfoRequest : request
    {
        public GetAccountInfoRequest() { }
    }
    public class UpdateDisplayNameResult : result
    {
        public string DisplayName;
    }
    public class UpdateDisplayNameRequest : request
    {
        public UpdateDisplayNameRequest() : base() { }
        public string DisplayName { get; set; }
    }

    // Player Search
    public class PlayerSearchRequest : request
    {
        public PlayerSearchRequest() : base() { }
        public string Keywords { get; set; }
    }

    /// <summary>
    /// Marked Serializable, as are the challenge status, challenge check and challenge response
    /// results; the other results here are not.
    /// </summary>
    [Serializable]
    public class PlayerSearchResult : result
    {
        public List<player> Result;
    }

    // Player Challange
    public class SendPlayerChallengeRequest : request
    {
        public SendPlayerChallengeRequest() : base() { }
        public string PlayerId { get; set; }
    }

    /// <summary>
    /// Declares no members of its own.
    /// </summary>
    public class SendPlayerChallengeResult : result
    {

    }

    public class GetPlayerChallengeStatusRequest : request
    {
        public GetPlayerChallengeStatusRequest() : base() { }
        public string PlayerId { get; set; }
    }

    [Serializable]
    public class GetPlayerChallengeStatusResult : result
    {
        public string Status  ;
        public int ExpiresAfter ;
    }

    public class CheckForSomeChallangeRequest : request
    {
        public CheckForSomeChallangeRequest() : base() { }
    }
    [Serializable]
    public class CheckForSomeChallangeResult : result
    {
        public player Player;
    }

    public class RespondToAChallengeRequestRequest : request
    {
        /// <summary>
        /// Unlike the other request members here, Type is a public field rather than a property.
        /// </summary>
        public ChallengeRequestType Type ;
        public RespondToAChallengeRequestRequest() : base() { }
        public string PlayerId { get; set; }
    }
    [Serializable]
    public class RespondToAChallengeRequestResult : result
    {
    }

    public class UpdatePlayerDataRequest : request
    {
        public UpdatePlayerDataRequest() : base() { }
        public playerData Data;
    }
    public class UpdatePlayerDataResult : result
    {
        public UpdatePlayerDataResult() : base() { }
    }

    public class GetPlayerDataRequest : request
    {
        public GetPlayerDataRequest() : base() { }
    }
    public class GetPlayerDataResult : result
    {
        public GetPlayerDataResult() : base() { }
        public playerData Data;
    }


    public class SynchronizerSaveRequest : request
    {
        public SynchronizerSaveRequest() : base() { }
        /// <summary>
        /// Value and Ver are sent together; the save result returns a Ver, and the load result
        /// returns both.
        /// </summary>
        public string Value;
        public int Ver;
    }
    public class SynchronizerSaveResult : result
    {
        public SynchronizerSaveResult() : base() { }
        public int Ver;
    }

    public class SynchronizerLoadRequest : request
    {
        public SynchronizerLoadRequest() : base() { }
    }
    public class SynchronizerLoadResult : result
    {
        public SynchronizerLoadResult() : base() { }
        public string Value;
        public int Ver;
    }
}
