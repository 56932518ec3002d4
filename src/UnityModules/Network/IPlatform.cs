using System;
using System.Collections.Generic;

namespace UnityModules.Network
{
    /// <summary>
    /// One social platform as SocialsManager drives it. Every action reports back only through
    /// the callbacks it is given.
    /// </summary>
    public interface IPlatform
    {
        /// <summary>
        /// Ends by calling SocialsManager.InvokePlatformInit with the platform's type.
        /// </summary>
        void Init();

        void Login(Action OnSuccess, Action<string> OnFailed, Action OnCancelled);

        void GetUserProfile(Action<SocialProfile> OnSuccess, Action<string> OnFailed);

        void Logout(Action OnSuccess, Action<string> OnFailed);

        void GetFriends(Action<List<SocialProfile>> OnSuccess, Action<string> OnFailed);

        void Invite(string InviteMessage, string DialogTitle, Action<string, List<string>> OnSuccess, Action<string> OnFailed);

        bool IsLoggedIn();

        void AppRequest(string RequestMessage, string[] To, List<object> Filters, string DialogTitle, Action<string, List<string>> OnSuccess, Action<string> OnFailed);

        void ShareStroy(string To, string Link, string LinkName, string LinkCaption, string LinkDescription, string Picture, Action OnSuccess, Action<string> OnFailed);

        /// <summary>
        /// The stored flag that remembers whether this device is connected to the platform.
        /// </summary>
        DB.BoolStorageItem GetConnectStorageItem();

        void UploadImage(byte[] Image, Action OnSuccess, Action<string> OnFailed);
    }
}
