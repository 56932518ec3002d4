/*
 * Implements IPlatform on the Facebook SDK's static FB calls. Init hands control to SocialsManager
 * once the SDK is ready, even if it was already initialized. Login and Logout set and save the
 * device-only connected flag, which GetConnectStorageItem exposes to callers. Graph calls and
 * dialogs pass their SDK result through IsFailed before calling OnSuccess, and graph users are
 * turned into SocialProfile objects by ReadProfile. Invite is AppRequest limited to friends who do
 * not play yet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityModules.DB;

namespace UnityModules.Network
{
    /// <summary>
    /// The Facebook platform over the Facebook SDK. A login only asks for read permissions;
    /// dialogs and graph calls report their error, or a cancel, through the failure callback.
    /// </summary>
    public class Facebook : IPlatform
    {
        /// <summary>
        /// Static and shared by every instance; the same list is passed on each login.
        /// </summary>
        static readonly List<string> ReadPermissions = new List<string>() { "public_profile", "email", "user_friends" };

        /// <summary>
        /// Kept on this device only, so it is not pushed to the server's save.
        /// </summary>
        BoolStorageItem ConnectStorageItem = new BoolStorageItem("facebook.connected") {
            PushToStack = false
        };

        public void Init()
        {
            // When the SDK is already up, FB.Init is skipped and the callback is run directly, so
            // every Init call reaches InvokePlatformInit.
            if (FB.IsInitialized)
            {
                OnInitComplete();
                return;
            }
            FB.Init(OnInitComplete);
        }

        void OnInitComplete()
        {
            SocialsManager.InvokePlatformInit(PlatformType.Facebook);
        }

        public void Login(Action OnSuccess, Action<string> OnFailed, Action OnCancelled)
        {
            // Error is checked before cancel. Only a result with neither stores true and saves it
            // ahead of OnSuccess. Unlike IsFailed, a cancel here goes to OnCancelled, not
            // OnFailed.
            FB.LogInWithReadPermissions(ReadPermissions, (ILoginResult result) =>
            {
                if (!string.IsNullOrEmpty(result.Error))
                {
                    OnFailed(result.Error);
                    return;
                }
                if (result.Cancelled)
                {
                    OnCancelled();
                    return;
                }
                // Save writes the flag to prefs. PushToStack is false, so it is not pushed to the
                // bool change stack.
                ConnectStorageItem.Set(true).Save();
                OnSuccess();
            });
        }

        public void GetUserProfile(Action<SocialProfile> OnSuccess, Action<string> OnFailed)
        {
            // The fields asked for are exactly the keys ReadProfile reads, including
            // picture.data.url.
            FB.API("/me?fields=id,name,picture", HttpMethod.GET, (IGraphResult result) =>
            {
                if (IsFailed(result, OnFailed)) return;
                OnSuccess(ReadProfile(result.ResultDictionary));
            });
        }

        public void Logout(Action OnSuccess, Action<string> OnFailed)
        {
            // Nothing is awaited, and OnFailed is never called. The flag is cleared and saved
            // before OnSuccess.
            FB.LogOut();
            ConnectStorageItem.Set(false).Save();
            OnSuccess();
        }

        public void GetFriends(Action<List<SocialProfile>> OnSuccess, Action<string> OnFailed)
        {
            FB.API("/me/friends?fields=id,name,picture", HttpMethod.GET, (IGraphResult result) =>
            {
                if (IsFailed(result, OnFailed)) return;

                List<SocialProfile> Friends = new List<SocialProfile>();
                object data;
                // A reply with no "data" key still reaches OnSuccess, with an empty list.
                if (result.ResultDictionary.TryGetValue("data", out data))
                {
                    foreach (object friend in (IEnumerable<object>)data)
                    {
                        Friends.Add(ReadProfile((IDictionary<string, object>)friend));
                    }
                }
                OnSuccess(Friends);
            });
        }

        /// <summary>
        /// An invitation is an app request offered to friends who do not play yet.
        /// </summary>
        public void Invite(string InviteMessage, string DialogTitle, Action<string, List<string>> OnSuccess, Action<string> OnFailed)
        {
            // To is null, so the dialog's own friend picker chooses the recipients.
            AppRequest(InviteMessage, null, new List<object>() { "app_non_users" }, DialogTitle, OnSuccess, OnFailed);
        }

        public bool IsLoggedIn()
        {
            return FB.IsLoggedIn;
        }

        public void AppRequest(string RequestMessage, string[] To, List<object> Filters, string DialogTitle, Action<string, List<string>> OnSuccess, Action<string> OnFailed)
        {
            // The three arguments between the filters and the title are left null or empty.
            FB.AppRequest(RequestMessage, To, Filters, null, null, "", DialogTitle, (IAppRequestResult result) =>
            {
                if (IsFailed(result, OnFailed)) return;
                // A null To becomes an empty list, so OnSuccess always gets a list along with the
                // request id.
                List<string> Recipients = result.To == null ? new List<string>() : new List<string>(result.To);
                OnSuccess(result.RequestID, Recipients);
            });
        }

        public void ShareStroy(string To, string Link, string LinkName, string LinkCaption, string LinkDescription, string Picture, Action OnSuccess, Action<string> OnFailed)
        {
            // A null To becomes "". Link and Picture go through ToUri, so an empty string is sent
            // as a null Uri.
            FB.FeedShare(To ?? "", ToUri(Link), LinkName, LinkCaption, LinkDescription, ToUri(Picture), "", (IShareResult result) =>
            {
                if (IsFailed(result, OnFailed)) return;
                OnSuccess();
            });
        }

        public BoolStorageItem GetConnectStorageItem()
        {
            return ConnectStorageItem;
        }

        public void UploadImage(byte[] Image, Action OnSuccess, Action<string> OnFailed)
        {
            WWWForm form = new WWWForm();
            // The bytes are sent as the multipart field "image" under the file name
            // screenshot.png. The form is the last argument of the POST.
            form.AddBinaryData("image", Image, "screenshot.png");
            FB.API("me/photos", HttpMethod.POST, (IGraphResult result) =>
            {
                if (IsFailed(result, OnFailed)) return;
                OnSuccess();
            }, form);
        }

        /// <summary>
        /// Reports an error or a cancel through OnFailed; a cancel has no message of its own.
        /// </summary>
        static bool IsFailed(IResult result, Action<string> OnFailed)
        {
            // Error wins over Cancelled, so a result with both calls OnFailed once, with the error
            // text. A true return makes callers skip OnSuccess.
            if (!string.IsNullOrEmpty(result.Error))
            {
                OnFailed(result.Error);
                return true;
            }
            if (result.Cancelled)
            {
                OnFailed("cancelled");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a graph user: id, name and picture.data.url.
        /// </summary>
        static SocialProfile ReadProfile(IDictionary<string, object> user)
        {
            // A missing key, or a value that is not a string, leaves the field null. Example:
            // {"id":"12","picture":{"data":{"url":"u"}}} gives ProfileId "12", DisplayName null
            // and Avatar "u".
            SocialProfile Profile = new SocialProfile();
            object value;
            if (user.TryGetValue("id", out value)) Profile.ProfileId = value as string;
            if (user.TryGetValue("name", out value)) Profile.DisplayName = value as string;
            if (user.TryGetValue("picture", out value))
            {
                IDictionary<string, object> picture = value as IDictionary<string, object>;
                if (picture != null && picture.TryGetValue("data", out value))
                {
                    IDictionary<string, object> data = value as IDictionary<string, object>;
                    if (data != null && data.TryGetValue("url", out value)) Profile.Avatar = value as string;
                }
            }
            return Profile;
        }

        static Uri ToUri(string url)
        {
            // Null or empty gives null. Any other string goes to the Uri constructor, which throws
            // if it is not an absolute URI.
            return string.IsNullOrEmpty(url) ? null : new Uri(url);
        }
    }
}
