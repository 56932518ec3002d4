/*
 * Static client for the game's HTTP backend. Each public method appends an endpoint path to
 * BaseURL, fills a string dictionary of form fields (GameId always, Token on player-scoped calls)
 * and passes it to SendRequest. SendRequest posts through HTTP.sendToRemoteURL and parses the
 * reply into the callback's result type. It drops replies to scene-based requests after a scene
 * change and, on error, stores a resend closure for Retry. The login calls set PlayerToken and
 * PlayerId, which later token-sending calls read. Several wrappers also translate ErrorType
 * strings into Error values before calling back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityModules.Services
{
    public class API
    {
        /// <summary>
        /// Endpoint paths are appended with no leading slash, so this value has to keep its
        /// trailing slash or every URL is built wrong.
        /// </summary>
        public static string BaseURL = "https://game-api.example/api/";
        public static string GameName = "failed_coup";
        /// <summary>
        /// Set only by a successful LoginWithCustomID or LoginWithFacebook. Until then it is null,
        /// and calls that send Token put that null into their parameter dictionary.
        /// </summary>
        public static string PlayerToken;
        /// <summary>
        /// Written by both login calls and by LogoutFromFacebook; none of the requests here read
        /// it.
        /// </summary>
        public static string PlayerId;

        /// <summary>
        /// Holds the resend closure for the most recent failed request only. Each new error
        /// replaces it, so older failures can no longer be retried.
        /// </summary>
        public static LastErrorMethodDelegate LastErrorMethod;

        public static void UpdateAccountSave(UpdateAccountSaveRequest request,
            ProcessApiCallback<result> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/save/update.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;
            parameters["Type"] = request.Type;
            parameters["Value"] = request.Value;

            // The delegate's parameter type is what fixes T in SendRequest, so it picks the class
            // the reply is parsed into; the body only forwards the result.
            SendRequest(URL, parameters, request, delegate(result result)
            {
                resultCallback(result);
            });
        }

        public static void GetAccountSave(GetAccountSaveRequest request,
            ProcessApiCallback<GetAccountSaveResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/save/get.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;
            parameters["Type"] = request.Type;

            SendRequest(URL, parameters, request, delegate(GetAccountSaveResult result)
            {
                resultCallback(result);
            });
        }

        /// <summary>
        /// Does nothing when no failure is stored. The slot is cleared after the closure runs, so
        /// one stored failure is resent once per call.
        /// </summary>
        public static void Retry()
        {
            if (LastErrorMethod != null)
            {
                LastErrorMethod();
                LastErrorMethod = null;
            }
        }

        /// <summary>
        /// API is not a MonoBehaviour, so this coroutine has to be started through some
        /// MonoBehaviour's StartCoroutine. For example, RetryAfterWhile(2f) resends the last failed
        /// request after two seconds of scaled game time.
        /// </summary>
        public static IEnumerator RetryAfterWhile(float delay)
        {
            yield return new WaitForSeconds(delay);
            Retry();
        }

        /// <summary>
        /// Every request goes out as a POST. T must derive from result and have a parameterless
        /// constructor so the response can be created and filled.
        /// </summary>
        protected static void SendRequest<T>(string url, Dictionary<string, string> parameters, request request,
            ProcessApiCallback<T> resultCallback)
            where T : result, new()
        {
            HTTP.sendToRemoteURL<T>(SendMethods.POST, url,
                parameters,
                delegate(T result)
                {
                    // The check runs when the reply arrives, not when it is sent. If the active
                    // scene name no longer equals request.Scene, the reply is logged and
                    // discarded: neither the callback nor the retry closure runs.
                    if (request.SceneBased)
                    {
                        if (!request.Scene.Equals(SceneManager.GetActiveScene().name))
                        {
                            Debug.LogWarning("Result " + result.GetType() +
                                             " is ignored, because Request is SceneBased and we have moved to other scene " +
                                             "\nRequestScene = " + request.Scene + " " +
                                             "\nCurrent Scene  = " + SceneManager.GetActiveScene().name);
                            return;
                        }
                    }

                    // The closure captures the same url, parameter dictionary, request and
                    // callback. A retry therefore resends the exact values built the first time,
                    // including the Token value captured then rather than the current PlayerToken.
                    if (result.isError)
                    {
                        LastErrorMethod /* Retry Delegate */ = delegate
                        {
                            SendRequest<T>(url, parameters, request, resultCallback);
                        };
                    }

                    // The callback runs for both success and failure, so every caller has to check
                    // isError itself.
                    resultCallback(result);
                });
        }

        /// <summary>
        /// The last update time and version are sent as decimal strings together with Lang.
        /// </summary>
        public static void GetBreakingNews(GetBreakingNewsRequest request,
            ProcessApiCallback<GetBreakingNewsResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "news/get.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["LastUpdateTime"] = request.LastUpdateTime.ToString();
            parameters["LastUpdateVersion"] = request.LastUpdateVersion.ToString();
            parameters["Lang"] = request.Lang;

            SendRequest(URL, parameters, request, delegate(GetBreakingNewsResult result)
            {
                resultCallback(result);
            });
        }

        public static void FriendAdd(FriendAddRequest request, ProcessApiCallback<FriendAddResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/friend/add.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;
            parameters["PlayerId"] = request.PlayerId;

            SendRequest(URL, parameters, request, delegate(FriendAddResult result)
            {
                // Only the two known ErrorType strings are remapped. Any other error keeps the
                // Error value parsed from the response.
                if (result.isError)
                {
                    if (result.ErrorType == "already_friends")
                    {
                        result.Error = Error.AlreadyFriends;
                    }
                    else if (result.ErrorType == "already_requested")
                    {
                        result.Error = Error.AlreadyRequested;
                    }
                }

                resultCallback(result);
            });
        }

        public static void FriendRequestResponse(FriendRequestResponseRequest request,
            ProcessApiCallback<FriendRequestResponseResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/friend/response.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;
            parameters["PlayerId"] = request.PlayerId;
            // ToString on the enum sends the member name, not its number.
            parameters["Type"] = request.Type.ToString();

            SendRequest(URL, parameters, request, delegate(FriendRequestResponseResult result)
            {
                if (result.isError)
                {
                    if (result.ErrorType == "already_friends")
                    {
                        result.Error = Error.AlreadyFriends;
                    }
                    else if (result.ErrorType == "no_friend_request_found")
                    {
                        result.Error = Error.NoFriendRequestFound;
                    }
                }

                resultCallback(result);
            });
        }

        public static void FriendRequestsList(FriendRequestsListRequest request,
            ProcessApiCallback<FriendRequestsListResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/friend/friend_requests.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;

            SendRequest(URL, parameters, request, delegate(FriendRequestsListResult result)
            {
                resultCallback(result);
            });
        }
        
        public static void GetFriends(GetFriendsRequest request, ProcessApiCallback<GetFriendsResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/friend/friends_list.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;
            // The friend list is passed through as one preformatted string.
            parameters["FacebookFriends"] = request.FacebookFriends;

            SendRequest(URL, parameters, request, delegate(GetFriendsResult result)
            {
                resultCallback(result);
            });
        }

        /// <summary>
        /// Uses the same endpoint as GetGlobalSettings; the two differ only in the fields they send
        /// and the result type they parse.
        /// </summary>
        public static void GetGameSettings(GetGameSettingsRequest request,
            ProcessApiCallback<GetGameSettingsResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "global/settings.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["GameVersion"] = request.GameVersion;
            parameters["os"] = request.os;
            parameters["LastUpdateTime"] = request.LastUpdateTime.ToString();
            parameters["LastUpdateVersion"] = request.LastUpdateVersion.ToString();

            SendRequest(URL, parameters, request, delegate(GetGameSettingsResult result)
            {
                resultCallback(result);
            });
        }

        public static void GetGameTexts(GetGameTextsRequest request,
            ProcessApiCallback<GetGameTextsResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "global/texts.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["LastUpdateTime"] = request.LastUpdateTime.ToString();
            parameters["LastUpdateVersion"] = request.LastUpdateVersion.ToString();
            parameters["Lang"] = request.Lang;

            SendRequest(URL, parameters, request, delegate(GetGameTextsResult result)
            {
                resultCallback(result);
            });
        }

        public static void GetGlobalSettings(GetGlobalSettingsRequest request,
            ProcessApiCallback<GetGlobalSettingsResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "global/settings.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            // The Types field is left out entirely when the list is null or empty. Otherwise it
            // becomes one comma-separated value, e.g. a list holding "a" and "b" is sent as "a,b".
            if (request.Types != null && request.Types.Count > 0)
            {
                parameters["Types"] = string.Join(",", request.Types.ToArray());
            }
            parameters["GameVersion"] = request.GameVersion;
            parameters["ValueIfNull"] = request.ValueIfNull;
            parameters["os"] = request.os;

            SendRequest(URL, parameters, request, delegate(GetGlobalSettingsResult result)
            {
                resultCallback(result);
            });
        }
        
        /// <summary>
        /// Sends the purchase receipt and transaction id along with the player's token.
        /// </summary>
        public static void ValidateIAP(ValidateIAPRequest request,
            ProcessApiCallback<ValidateIAPResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "verify/validate.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;
            parameters["ProductId"] = request.ProductId;
            parameters["Receipt"] = request.Receipt;
            parameters["TransactionID"] = request.TransactionID;

            SendRequest(URL, parameters, request, delegate(ValidateIAPResult result)
            {
                resultCallback(result);
            });
        }

        /// <summary>
        /// This call sends no Token, so it can run before any session exists.
        /// </summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request,
            ProcessApiCallback<LoginResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/login_with_custom_id.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["CustomId"] = request.CustomId;
            parameters["GPGSId"] = request.GPGSId;
            // The language code and OS name come from Utility, not from the request object.
            parameters["l"] = Utility.GetCurrentLanguageCode();
            parameters["os"] = Utility.GetOSName();

            SendRequest(URL, parameters, request, delegate(LoginResult result)
            {
                // A successful login replaces both values, and every parameter dictionary built
                // afterwards reads them. A failed login leaves the old session as it was.
                if (!result.isError)
                {
                    PlayerToken = result.Token;
                    PlayerId = result.PlayerID;
                }

                resultCallback(result);
            });
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request,
            ProcessApiCallback<LoginResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/login_with_facebook.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            // Sends whatever token is held at this point, which is null if no login has succeeded
            // yet.
            parameters["Token"] = PlayerToken;
            parameters["ProfileId"] = request.ProfileId;
            parameters["Avatar"] = request.Avatar;
            parameters["Fullname"] = request.Fullname;
            parameters["CustomId"] = request.CustomId;

            SendRequest(URL, parameters, request, delegate(LoginResult result)
            {
                if (!result.isError)
                {
                    PlayerToken = result.Token;
                    PlayerId = result.PlayerID;
                }

                resultCallback(result);
            });
        }

        public static void LogoutFromFacebook(request request,
            ProcessApiCallback<LogoutResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/logout_from_facebook.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;

            SendRequest(URL, parameters, request, delegate(LogoutResult result)
            {
                // Only PlayerId is replaced on logout; PlayerToken keeps its previous value.
                if (!result.isError)
                {
                    PlayerId = result.PlayerID;
                }

                resultCallback(result);
            });
        }
        
        public static void GetAccountInfo(GetAccountInfoRequest request,
            ProcessApiCallback<GetAccountInfoResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/get_info.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;

            SendRequest(URL, parameters, request, delegate(GetAccountInfoResult result)
            {
                resultCallback(result);
            });
        }
        
        public static void UpdateDisplayName(UpdateDisplayNameRequest request,
            ProcessApiCallback<UpdateDisplayNameResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/update_display_name.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;
            parameters["DisplayName"] = request.DisplayName;

            SendRequest(URL, parameters, request, delegate(UpdateDisplayNameResult result)
            {
                if (result.isError)
                {
                    // A remap needs both the error kind and ErrorParameter to match. A "wrong"
                    // error on some other parameter keeps its parsed Error.
                    if (result.ErrorType == "wrong" && result.ErrorParameter == "DisplayName")
                    {
                        result.Error = Error.InvalidDisplayName;
                    }
                    else if (result.ErrorType == "duplicate" && result.ErrorParameter == "DisplayName")
                    {
                        result.Error = Error.DisplayNameNotAvailable;
                    }
                }
                resultCallback(result);
            });
        }
        
        public static void PlayerSearch(PlayerSearchRequest request,
            ProcessApiCallback<PlayerSearchResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/search.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;
            parameters["Keywords"] = request.Keywords;

            SendRequest(URL, parameters, request, delegate(PlayerSearchResult result)
            {
                resultCallback(result);
            });
        }

        public static void SendPlayerChallenge(SendPlayerChallengeRequest request,
            ProcessApiCallback<SendPlayerChallengeResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/challenge/add.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;
            parameters["PlayerId"] = request.PlayerId;

            SendRequest(URL, parameters, request, delegate(SendPlayerChallengeResult result)
            {
                resultCallback(result);
            });
        }

        public static void GetPlayerChallengeStatus(GetPlayerChallengeStatusRequest request,
            ProcessApiCallback<GetPlayerChallengeStatusResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/challenge/status.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;
            parameters["PlayerId"] = request.PlayerId;

            SendRequest(URL, parameters, request, delegate(GetPlayerChallengeStatusResult result)
            {
                // Only request_not_found is remapped here; every other error passes through
                // unchanged.
                if (result.isError && result.ErrorType == "request_not_found")
                {
                    result.Error = Error.RequestNotFound;
                }

                resultCallback(result);
            });
        }

        public static void CheckForSomeChallange(CheckForSomeChallangeRequest request,
            ProcessApiCallback<CheckForSomeChallangeResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/challenge/check_for_challenge.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;

            SendRequest(URL, parameters, request, delegate(CheckForSomeChallangeResult result)
            {
                // no_challenger_found is turned into its own Error value so callers can tell an
                // empty result from a failed call.
                if (result.isError && result.ErrorType == "no_challenger_found")
                {
                    result.Error = Error.NoChallengerFound;
                }

                resultCallback(result);
            });
        }

        public static void RespondToAChallengeRequest(RespondToAChallengeRequestRequest request,
            ProcessApiCallback<RespondToAChallengeRequestResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/challenge/response.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;
            parameters["PlayerId"] = request.PlayerId;
            parameters["Type"] = request.Type.ToString();

            SendRequest(URL, parameters, request, delegate(RespondToAChallengeRequestResult result)
            {
                if (result.isError)
                {
                    if (result.ErrorType == "request_not_found")
                    {
                        result.Error = Error.RequestNotFound;
                    }
                    else if (result.ErrorType == "already_responded")
                    {
                        result.Error = Error.AlreadyResponded;
                    }
                }

                resultCallback(result);
            });
        }

        public static void UpdatePlayerData(UpdatePlayerDataRequest request,
            ProcessApiCallback<UpdatePlayerDataResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/data/set.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;
            // The Data object is serialized with Unity's JsonUtility and sent as a single JSON
            // string field.
            parameters["Data"] = JsonUtility.ToJson(request.Data);

            SendRequest(URL, parameters, request, delegate(UpdatePlayerDataResult result)
            {
                resultCallback(result);
            });
        }

        public static void GetPlayerData(GetPlayerDataRequest request,
            ProcessApiCallback<GetPlayerDataResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "player/data/get.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;

            SendRequest(URL, parameters, request, delegate(GetPlayerDataResult result)
            {
                resultCallback(result);
            });
        }

        /// <summary>
        /// Signature of the resend closures stored in LastErrorMethod.
        /// </summary>
        public delegate void LastErrorMethodDelegate();
        /// <summary>
        /// Contravariant in TResult and limited to result subtypes, so a callback that accepts a
        /// base result type can stand in for a more specific one.
        /// </summary>
        public delegate void ProcessApiCallback<in TResult>(TResult result)
            where TResult : Services.result;

        public static void SynchronizerSave(SynchronizerSaveRequest request,
            API.ProcessApiCallback<SynchronizerSaveResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "sync/save.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;
            parameters["Value"] = request.Value;
            // The version number is sent alongside the value so the server can check it.
            parameters["Ver"] = request.Ver.ToString();

            SendRequest(URL, parameters, request, delegate(SynchronizerSaveResult result)
            {
                // Unlike the other wrappers, this tests the parsed Error value rather than
                // ErrorType, and it does not check isError. A WrongDataPassed error on the Ver
                // parameter is reported as Conflict.
                if (result.Error == Error.WrongDataPassed && result.ErrorParameter == "Ver")
                {
                    result.Error = Error.Conflict;
                }

                resultCallback(result);
            });
        }

        public static void SynchronizerLoad(SynchronizerLoadRequest request,
            API.ProcessApiCallback<SynchronizerLoadResult> resultCallback)
        {
            string URL = BaseURL;
            URL += "sync/load.php";

            var parameters = new Dictionary<string, string>();
            parameters["GameId"] = GameName;
            parameters["Token"] = PlayerToken;

            SendRequest(URL, parameters, request, delegate(SynchronizerLoadResult result)
            {
                resultCallback(result);
            });
        }
    }

    /// <summary>
    /// Form values for UpdateAccountSave, copied straight into its Type and Value fields.
    /// </summary>
    public class UpdateAccountSaveRequest : request
    {
        public string Type;
        public string Value;
    }

    public class GetAccountSaveRequest : request
    {
        public string Type;
    }

    /// <summary>
    /// Reply to GetAccountSave: the stored value and its last update time.
    /// </summary>
    public class GetAccountSaveResult : result
    {
        public string Value;
        public DateTime LastUpdated;
    }

    /// <summary>
    /// Sent as decimal strings along with Lang by GetBreakingNews.
    /// </summary>
    public class GetBreakingNewsRequest : request
    {
        public int LastUpdateTime;
        public int LastUpdateVersion;
        public string Lang;
    }

    /// <summary>
    /// Marked Serializable so it can be filled as an element of the Messages list.
    /// </summary>
    [Serializable]
    public class BreakingNewsResultItem
    {
        public int ID;
        public string Place;
        public string Lang;

        public float Duration;
        public float Delay;

        public string Value;
        public string Image;
        /// <summary>
        /// Per-message display settings are read from the reply; the API code shown here never
        /// inspects them.
        /// </summary>
        public bool FullScreen;
        public int ChannelId;
    }

    [Serializable]
    public class BreakingNewsChannelResultItem
    {
        public int ID;
        public string Name;
        public string Title;
        public string Image;
    }

    /// <summary>
    /// Messages, IDs and Channels are separate lists in one reply, alongside the update time and
    /// version.
    /// </summary>
    [Serializable]
    public class GetBreakingNewsResult : result
    {
        public int UpdateTime;
        public int UpdateVersion;
        public List<BreakingNewsResultItem> Messages;
        public List<int> IDs;
        public List<BreakingNewsChannelResultItem> Channels;
    }

    /// <summary>
    /// Base of every response type. isError is the flag callers check, ErrorType and ErrorParameter
    /// hold the server's raw strings, and Error is the enum value that several API wrappers
    /// overwrite from those strings.
    /// </summary>
    [Serializable]
    public class result
    {
        public bool isError;

        public Error Error;
        public string ErrorType;
        public string ErrorDescription;
        public string ErrorParameter;
    }

    /// <summary>
    /// Has no fields; it serves as the type of player.Data.
    /// </summary>
    [Serializable]
    public class playerData
    {
    }

    /// <summary>
    /// Player record as the server returns it, used directly in friend-request lists and as the
    /// base of friend.
    /// </summary>
    [Serializable]
    public class player
    {
        public string Id;
        public string ProfileId;
        public string DisplayName;
        public string Avatar;
        public string Token;
        public playerData Data;
        public bool isOnline;
        /// <summary>
        /// Kept as an int count from the server, not a DateTime.
        /// </summary>
        public int lastActiveSince;
        public bool isAvailable;
    }

    /// <summary>
    /// Adds no fields, so friend lists parse exactly like player records.
    /// </summary>
    [Serializable]
    public class friend : player
    {
    }
}
