/*
 * Offers static calls for social actions: login, logout, friends, invites, app requests, and story
 * and screenshot sharing. Initialize must run first; it registers the single platform and calls
 * its Init. Each action then checks initialization and that the platform type is registered. If
 * either check fails, it logs an error and returns, or returns null or false. Otherwise it
 * forwards to the platform with callbacks. The callbacks relay results to the matching public
 * static delegate, tagged with the platform type, and each delegate is null-checked before it is
 * called.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityModules.Network
{
    public class SocialsManager
    {
        /// <summary>
        /// Initialize sets this before adding the platform. Every action except GetPlatform and
        /// InvokePlatformInit checks it.
        /// </summary>
        private static bool IsInitialized = false;
        /// <summary>
        /// Keyed by platform type. Initialize() adds Facebook once; a second call does nothing.
        /// </summary>
        private static Dictionary<PlatformType, IPlatform> Platforms = new Dictionary<PlatformType,IPlatform>();

        /// <summary>
        /// These are public fields rather than events, so assigning with = replaces any handler
        /// already set, and any caller can invoke them.
        /// </summary>
        public static SocialActionSuccessDelegate OnPlatformInit;

        public static SocialActionSuccessDelegate OnLoginStarted;
        public static SocialActionSuccessDelegate OnLoginCancelled;
        public static SocialActionFaileDelegate OnLoginFailed;
        public static LoginSuccessDelegate OnLoginSuccess;

        public static SocialActionFaileDelegate OnLogoutFailed;
        public static SocialActionSuccessDelegate OnLogoutSuccess;

        public static SocialActionFaileDelegate OnGetFriendsFailed;
        public static GetFriendsSuccessDelegate OnGetFriendsSuccess;

        public static SocialActionFaileDelegate OnInvitationFailed;
        public static AppRequestSuccessDelegate OnInvitationSuccess;
        
        public static SocialActionFaileDelegate OnAppRequestFailed;
        public static AppRequestSuccessDelegate OnAppRequestSuccess;

        public static SocialActionFaileDelegate OnShareScreenshotFailed;
        public static SocialActionSuccessDelegate OnShareScreenshotSuccess;

        public static SocialActionFaileDelegate OnShareStoryFailed;
        public static SocialActionSuccessDelegate OnShareStorySuccess;

        public SocialsManager()
        {
            
        }

        /// <summary>
        /// The flag is set first and a second call returns at once, so Dictionary.Add never gets
        /// the same key twice, which would throw. Init is called on each registered platform only
        /// after all of them are added.
        /// </summary>
        public static void Initialize()
        {
            if (IsInitialized) return;
            IsInitialized = true;

            Platforms.Add(PlatformType.Facebook, new Facebook());

            foreach (KeyValuePair<PlatformType, IPlatform> kvp in Platforms)
            {
                kvp.Value.Init();
            }
        }

        /// <summary>
        /// Needs no initialization. Returns null for a type that is not registered, which includes
        /// every type before Initialize runs.
        /// </summary>
        public static IPlatform GetPlatform(PlatformType Type)
        {
            if (!Platforms.ContainsKey(Type))
            {
                return null;
            }
            return Platforms[Type];
        }

        /// <summary>
        /// OnLoginStarted fires before the platform call. Success is reported only after the user
        /// profile is fetched, and it carries that profile. A failed profile fetch goes to
        /// OnLoginFailed, just like a failed login, while cancellation has its own delegate.
        /// </summary>
        public static void Login(PlatformType Type)
        {
            if (!IsInitialized)
            {
                Debug.LogError("You must call SocialsManager.Initialize() at first");
                return;
            }

            if (!Platforms.ContainsKey(Type))
            {
                Debug.LogError(Type + " is not added to social platforms");
                return;
            }

            IPlatform Platform = Platforms[Type];

            if (OnLoginStarted != null) OnLoginStarted(Type);
            Platform.Login(
                () =>
                {
                    Platform.GetUserProfile(
                        (SocialProfile Profile) =>
                        {
                            if (OnLoginSuccess != null) OnLoginSuccess(Type, Profile);
                        },
                        (string message) => //Faild to get User Profile
                        {
                            if (OnLoginFailed != null) OnLoginFailed(Type, message);
                        }
                    );
                }, 
                (string message) => //Faild to login
                {
                    if (OnLoginFailed != null) OnLoginFailed(Type, message);
                }, 
                () =>
                {
                    if (OnLoginCancelled != null) OnLoginCancelled(Type);
                }
            );
        }

        /// <summary>
        /// Raises OnPlatformInit for the type without checking initialization or registration.
        /// </summary>
        public static void InvokePlatformInit(PlatformType Type)
        {
            if (OnPlatformInit != null) OnPlatformInit(Type);
        }

        /// <summary>
        /// Relays the platform's logout success or failure message, tagged with the type.
        /// </summary>
        public static void Logout(PlatformType Type)
        {
            if (!IsInitialized)
            {
                Debug.LogError("You must call SocialsManager.Initialize() at first");
                return;
            }

            if (!Platforms.ContainsKey(Type))
            {
                Debug.LogError(Type + " is not added to social platforms");
                return;
            }

            IPlatform Platform = Platforms[Type];

            Platform.Logout(
                () =>
                {
                    if (OnLogoutSuccess != null) OnLogoutSuccess(Type);
                },
                (string message) => //Failed to logut
                {
                    if (OnLogoutFailed != null) OnLogoutFailed(Type, message);
                }
            );
        }

        /// <summary>
        /// Relays the loaded friend profiles, or the failure message, tagged with the type.
        /// </summary>
        public static void GetFriends(PlatformType Type)
        {
            if (!IsInitialized)
            {
                Debug.LogError("You must call SocialsManager.Initialize() at first");
                return;
            }

            if (!Platforms.ContainsKey(Type))
            {
                Debug.LogError(Type + " is not added to social platforms");
                return;
            }

            IPlatform Platform = Platforms[Type];

            Platform.GetFriends(
                (List<SocialProfile> Friends) => //Friends loaded successfully
                {
                    if (OnGetFriendsSuccess != null) OnGetFriendsSuccess(Type, Friends);
                },
                (string message) => //Failed to get friends
                {
                    if (OnGetFriendsFailed != null) OnGetFriendsFailed(Type, message);
                }
            );
        }

        /// <summary>
        /// On success, relays the request id and the invited ids.
        /// </summary>
        public static void Invite(PlatformType Type, string inviteMessage, string dialogTitle)
        {
            if (!IsInitialized)
            {
                Debug.LogError("You must call SocialsManager.Initialize() at first");
                return;
            }

            if (!Platforms.ContainsKey(Type))
            {
                Debug.LogError(Type + " is not added to social platforms");
                return;
            }

            IPlatform Platform = Platforms[Type];

            Platform.Invite(inviteMessage, dialogTitle, 
                (string RequestId, List<string> InvitedIds) => //invitation sent
                {
                    if (OnInvitationSuccess != null) OnInvitationSuccess(Type, RequestId, InvitedIds);
                },
                (string message) => //failed to send request
                {
                    if (OnInvitationFailed != null) OnInvitationFailed(Type, message);
                });
        }

        /// <summary>
        /// Both guard failures log an error and return false, the same value as a platform that is
        /// not logged in.
        /// </summary>
        public static bool IsLoggedIn(PlatformType Type)
        {
            if (!IsInitialized)
            {
                Debug.LogError("You must call SocialsManager.Initialize() at first");
                return false;
            }

            if (!Platforms.ContainsKey(Type))
            {
                Debug.LogError(Type + " is not added to social platforms");
                return false;
            }

            IPlatform Platform = Platforms[Type];

            return Platform.IsLoggedIn();
        }

        /// <summary>
        /// Same as the full overload with a null recipient array.
        /// </summary>
        public static void AppRequest(PlatformType Type, string requestMessage, string dialogTitle)
        {
            AppRequest(Type, requestMessage, null, dialogTitle);
        }

        public static void AppRequest(PlatformType Type, string requestMessage, string[] to, string dialogTitle)
        {
            if (!IsInitialized)
            {
                Debug.LogError("You must call SocialsManager.Initialize() at first");
                return;
            }

            if (!Platforms.ContainsKey(Type))
            {
                Debug.LogError(Type + " is not added to social platforms");
                return;
            }

            IPlatform Platform = Platforms[Type];

            // The third argument is passed as null. The success callback relays the request id and
            // the recipients.
            Platform.AppRequest(requestMessage, to, null, dialogTitle,
                (string RequestId, List<string> Recipients) => //request sent
                {
                    if (OnAppRequestSuccess != null) OnAppRequestSuccess(Type, RequestId, Recipients);
                },
                (string message) => //failed to send request
                {
                    if (OnAppRequestFailed != null) OnAppRequestFailed(Type, message);
                });
        }

        /// <summary>
        /// Same as the full overload with a null target.
        /// </summary>
        public static void ShareStory(PlatformType Type, string link, string linkName, string linkCaption, string linkDescription, string picture)
        {
            ShareStory(Type, null, link, linkName, linkCaption, linkDescription, picture);
        }

        public static void ShareStory(PlatformType Type, string to, string link, string linkName, string linkCaption, string linkDescription, string picture)
        {
            if (!IsInitialized)
            {
                Debug.LogError("You must call SocialsManager.Initialize() at first");
                return;
            }

            if (!Platforms.ContainsKey(Type))
            {
                Debug.LogError(Type + " is not added to social platforms");
                return;
            }

            IPlatform Platform = Platforms[Type];

            Platform.ShareStroy(to, link, linkName, linkCaption, linkDescription, picture,
            () => //request sent
            {
                if (OnShareStorySuccess != null) OnShareStorySuccess(Type);
            },
            (string message) => //failed to send request
            {
                if (OnShareStoryFailed != null) OnShareStoryFailed(Type, message);
            });
        }

        /// <summary>
        /// Returns null on either guard failure. Otherwise returns the platform's own stored
        /// connect flag.
        /// </summary>
        public static DB.BoolStorageItem GetConnectStorageItem(PlatformType Type)
        {
            if (!IsInitialized)
            {
                Debug.LogError("You must call SocialsManager.Initialize() at first");
                return null;
            }

            if (!Platforms.ContainsKey(Type))
            {
                Debug.LogError(Type + " is not added to social platforms");
                return null;
            }

            IPlatform Platform = Platforms[Type];
            return Platform.GetConnectStorageItem();
        }

        /// <summary>
        /// Same as the full overload with all four coordinates set to zero.
        /// </summary>
        public static void ShareScreenshot(PlatformType Type)
        {
            ShareScreenshot(Type, 0, 0, 0, 0);
        }

        /// <summary>
        /// The guards run immediately, but the capture and upload happen later in a coroutine
        /// hosted by UnityModulesManager.Instance. Results therefore arrive through the screenshot
        /// delegates after the current frame ends.
        /// </summary>
        public static void ShareScreenshot(PlatformType Type, int SourceX, int SourceY, int DestX, int DestY)
        {
            if (!IsInitialized)
            {
                Debug.LogError("You must call SocialsManager.Initialize() at first");
                return;
            }

            if (!Platforms.ContainsKey(Type))
            {
                Debug.LogError(Type + " is not added to social platforms");
                return;
            }

            UnityModulesManager.Instance.StartCoroutine(IEShareScreenshot(Type, SourceX, SourceY, DestX, DestY)); ;
        }


        /// <summary>
        /// Waiting for the end of the frame lets rendering finish before ReadPixels copies the
        /// whole screen into an RGB24 texture with no mipmaps.
        /// </summary>
        static IEnumerator IEShareScreenshot(PlatformType Type, int SourceX, int SourceY, int DestX, int DestY)
        {
            yield return new WaitForEndOfFrame();

            int width = Screen.width;
            int height = Screen.height;
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();

            byte[] screenshot = tex.EncodeToPNG();
            // EncodeToPNG returns its own byte array, so the texture can be destroyed before the
            // upload starts.
            UnityEngine.Object.Destroy(tex);

            // Looked up without a check. Entries are only ever added, and only in Initialize, so a
            // type that passed ShareScreenshot's check is still present.
            IPlatform Platform = Platforms[Type];

            Platform.UploadImage(screenshot,
                () => //request sent
                {
                    if (OnShareScreenshotSuccess != null) OnShareScreenshotSuccess(Type);
                },
                (string message) => //failed to send request
                {
                    if (OnShareScreenshotFailed != null) OnShareScreenshotFailed(Type, message);
                });
        }
    }
}
