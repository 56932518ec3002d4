// Stand-in for the Facebook SDK for Unity (not rebuilt here): one local user signs in; every call answers at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST }

	// Settings come from environment variables, read at each call:
	// FB_APP_ID; FB_USER_ID, FB_USER_NAME, FB_USER_AVATAR (the local user);
	// FB_LOGIN = "cancel" | "fail" (the login dialog's answer);
	// FB_SHARE = "cancel" | "fail" (app request and share dialogs; "fail" also fails photo uploads).
	public static class FB
	{
		static int lastId;

		public static string AppId { get { return Setting("FB_APP_ID", "0"); } }

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			FacebookResult result;
			string answer = Setting("FB_LOGIN", "");
			if (answer == "cancel")
				result = FacebookResult.Cancel();
			else if (answer == "fail")
				result = FacebookResult.Failure("Login failed");
			else
			{
				AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"));
				result = FacebookResult.Success(new Dictionary<string, object> {
					{ "user_id", UserId },
					{ "access_token", AccessToken.CurrentAccessToken.TokenString },
					{ "granted_permissions", permissions == null ? "" : string.Join(",", permissions) },
				});
			}
			Answer(callback, result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		// Answers "me" (id, name, picture.data.url), "me/friends" (none) and a POST to "me/photos".
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, WWWForm formData = null)
		{
			string path = query.TrimStart('/');
			if (path.IndexOf('?') >= 0) path = path.Substring(0, path.IndexOf('?'));

			FacebookResult result;
			if (!IsLoggedIn)
				result = NotLoggedIn();
			else if (path == "me" && method == HttpMethod.GET)
				result = FacebookResult.Success(new Dictionary<string, object> {
					{ "id", UserId },
					{ "name", Setting("FB_USER_NAME", "Local Player") },
					{ "picture", new Dictionary<string, object> {
						{ "data", new Dictionary<string, object> { { "url", Setting("FB_USER_AVATAR", "") } } } } },
				});
			else if (path == "me/friends" && method == HttpMethod.GET)
				result = FacebookResult.Success(new Dictionary<string, object> { { "data", new List<object>() } });
			else if (path == "me/photos" && method == HttpMethod.POST)
				result = Setting("FB_SHARE", "") == "fail"
					? FacebookResult.Failure("Upload failed")
					: FacebookResult.Success(new Dictionary<string, object> { { "id", NextId() }, { "post_id", UserId + "_" + NextId() } });
			else
				result = FacebookResult.Failure("Unsupported request: " + method + " " + query);
			Answer(callback, result);
		}

		// Sent to the given recipients (none picked when none are given).
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
			IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
			FacebookDelegate<IAppRequestResult> callback = null)
		{
			FacebookResult result = DialogFailure();
			if (result == null)
				result = FacebookResult.Request(NextId(), to == null ? new List<string>() : new List<string>(to));
			Answer(callback, result);
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
			string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			FacebookResult result = DialogFailure();
			if (result == null)
				result = FacebookResult.Success(new Dictionary<string, object> { { "id", UserId + "_" + NextId() } });
			Answer(callback, result);
		}

		// The game is never opened from a link here.
		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			Answer(callback, FacebookResult.Success(new Dictionary<string, object> { { "url", "" } }));
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Debug.Log("FB app event: " + logEvent);
		}

		public static class Mobile
		{
			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
			{
				FacebookResult result;
				if (!IsLoggedIn)
					result = NotLoggedIn();
				else
				{
					AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"));
					result = FacebookResult.Success(new Dictionary<string, object> {
						{ "user_id", UserId }, { "access_token", AccessToken.CurrentAccessToken.TokenString } });
				}
				Answer(callback, result);
			}

			public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
			{
				Answer(callback, FacebookResult.Success(new Dictionary<string, object> { { "url", "" } }));
			}
		}

		public static class Canvas
		{
			// Payments are never made here: always answers not paid.
			public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
				int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
				FacebookDelegate<IPayResult> callback = null)
			{
				Answer(callback, FacebookResult.Failure("Not paid"));
			}
		}

		static string UserId { get { return Setting("FB_USER_ID", "10000000001"); } }

		static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		static string NextId()
		{
			return (++lastId).ToString();
		}

		static FacebookResult NotLoggedIn()
		{
			return FacebookResult.Failure("Not logged in");
		}

		// Null when the dialog goes through.
		static FacebookResult DialogFailure()
		{
			if (!IsLoggedIn) return NotLoggedIn();
			string answer = Setting("FB_SHARE", "");
			if (answer == "cancel") return FacebookResult.Cancel();
			if (answer == "fail") return FacebookResult.Failure("Dialog failed");
			return null;
		}

		static void Answer<T>(FacebookDelegate<T> callback, FacebookResult result) where T : IResult
		{
			if (callback != null) callback((T)(IResult)result);
		}
	}
}
