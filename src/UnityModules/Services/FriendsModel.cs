/*
 * Request and result types for the friend calls in API. Request fields are copied into form
 * parameters by FriendAdd, FriendRequestResponse, FriendRequestsList and GetFriends, and the
 * results extend result with lists parsed from the replies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityModules.Services
{
    public class FriendRequestsListRequest : request
    {
    }

    [Serializable]
    public class FriendRequestsListResult : result
    {
        /// <summary>
        /// Pending requests arrive as plain player records, not friend records.
        /// </summary>
        public List<player> Result;
    }

    public class SendFriendRequestRequest : request
    {
        public string Id { get; set; }
    }

    public class GetFacebookFriendsRequest : request
    {
    }

    public class GetFacebookFriendsResult : result
    {
        public List<friend> Friends;
    }

    [Serializable]
    public class GetFriendsResult : result
    {
        public List<friend> Friends;
    }

    public class GetFriendsRequest : request
    {
        public string FacebookFriends;
    }

    public class FriendAddRequest : request
    {
        /// <summary>
        /// Sent as the PlayerId form field by API.FriendAdd.
        /// </summary>
        public string PlayerId { get; set; }
    }

    public class FriendAddResult : result
    {
    }

    public class FriendRequestResponseRequest : request
    {
        public string PlayerId { get; set; }
        /// <summary>
        /// Sent as the enum member name, through ToString.
        /// </summary>
        public FriendRequestType Type { get; set; }
    }

    public class FriendRequestResponseResult : result
    {
    }
}
