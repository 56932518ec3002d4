/*
 * Callback signatures for social actions. Each carries the acting PlatformType, plus a failure
 * message, profile, friend list, or request id with recipients.
 */
using System.Collections.Generic;

namespace UnityModules.Network
{
    public delegate void SocialActionSuccessDelegate(PlatformType Type);
    public delegate void SocialActionFaileDelegate(PlatformType Type, string message);
    public delegate void LoginSuccessDelegate(PlatformType Type, SocialProfile Profile);
    public delegate void GetFriendsSuccessDelegate(PlatformType Type, List<SocialProfile> Friends);
    public delegate void AppRequestSuccessDelegate(PlatformType Type, string RequestId, List<string> Recipients);
}
