/*
 * Runs Facebook login, invitations, screenshot sharing and the SocialsManager calls against the
 * game's local server, choosing Facebook's answers through the FB_USER_ID, FB_USER_NAME, FB_LOGIN
 * and FB_SHARE environment variables. Each test starts on the main menu through ToMain and ends in
 * Reset, which clears those variables, logs out, hides the shared dialogs and reloads main when
 * the Facebook button is hidden. Results are read from the shared dialogs, whose messages are
 * compared with the dictionary text wrapped and shaped as the game shows it: 55 characters for
 * notifications, 35 for confirm and info dialogs.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Facebook.Unity;
using Facebook.Unity.Example;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityModules.DB;
using UnityModules.Network;
using UnityModules.Services;
using Xunit;

public class SocialTests
{
	static void ToMain()
	{
		Session.Boot();
		if (SceneManager.GetActiveScene().name != "main") Session.Load("main");
		// Boot returns as the scene loads, before its objects have started.
		Session.Run(0.2f);
	}

	static void Click(string name)
	{
		Game.Find(name).GetComponent<Button>().onClick.Invoke();
	}

	/// <summary>
	/// True when the dialog is showing and its message equals the key's text wrapped at width and
	/// localized.
	/// </summary>
	static bool Shows(Dialog d, string key, int width)
	{
		return d.gameObject.activeSelf
			&& d.Message.text == GameManager.Localize(GameManager.SplitIntoLinesIfNeeded(DictionaryManager.Get(key), width));
	}

	// Signs in as the game does and waits for the server to link the profile.
	static void SignIn()
	{
		// Zeroing the Facebook ID first makes the wait below see the ID the server returns for
		// this login, not one left from earlier.
		Player.IdWithFacebook = 0;
		SocialsManager.Login(PlatformType.Facebook);
		Assert.True(Session.RunUntil(() => Player.IdWithFacebook != 0, 10));
	}

	/// <summary>
	/// Puts the Facebook answers, the login and the shared dialogs back to their starting state.
	/// </summary>
	static void Reset()
	{
		foreach (string v in new[] { "FB_USER_ID", "FB_USER_NAME", "FB_LOGIN", "FB_SHARE" })
			Environment.SetEnvironmentVariable(v, null);
		if (SocialsManager.IsLoggedIn(PlatformType.Facebook)) SocialsManager.Logout(PlatformType.Facebook);
		if (Dialogs.Notification.gameObject.activeSelf) Dialogs.Notification.Hide();
		if (Dialogs.InfoDialog.gameObject.activeSelf) Dialogs.InfoDialog.Hide();
		if (Dialogs.ConfirmDialog.gameObject.activeSelf) Dialogs.ConfirmDialog.Hide();
		// The menu hides its Facebook button after a login and shows it again only when it starts.
		if (!Game.Find("MainSceneManager").GetComponent<MainSceneManager>().FacebookButton.activeSelf) Session.Load("main");
	}

	[Fact]
	public void MainMenuFacebookLoginLinksTheAccountThenShareInvites()
	{
		ToMain();
		try
		{
			Environment.SetEnvironmentVariable("FB_USER_NAME", "Social Tester");
			Click("FacebookButton");
			// The loading overlay stays up while the server links the profile; meanwhile the
			// success notification shows, the button hides and the connect flag is stored.
			Assert.True(PermanentObjects.Instance.Loading.activeSelf);
			Assert.True(Shows(Dialogs.Notification, "facebook_login_success", 55));
			Assert.False(Game.Find("MainSceneManager").GetComponent<MainSceneManager>().FacebookButton.activeSelf);
			Assert.True(SocialsManager.GetConnectStorageItem(PlatformType.Facebook).Get());
			// The server links the profile to this device's player, so no save is loaded.
			Assert.True(Session.RunUntil(() => !PermanentObjects.Instance.Loading.activeSelf, 10));
			// The profile is linked to this device's player, so both IDs are equal and the name
			// comes from FB_USER_NAME.
			Assert.Equal(Player.IdWithCustomId, Player.IdWithFacebook);
			Assert.Equal("Social Tester", Player.DisplayName);

			Dialogs.Notification.Hide();
			Click("ShareButton");
			Assert.True(Shows(Dialogs.Notification, "invitation_done", 55));
		}
		finally { Reset(); }
	}

	[Fact]
	public void MainMenuLoginOrInviteCancelOrFailureOffersRetry()
	{
		ToMain();
		try
		{
			var confirm = Dialogs.ConfirmDialog;
			// A cancelled login shows no loading overlay and offers a retry in the confirm dialog
			// instead.
			Environment.SetEnvironmentVariable("FB_LOGIN", "cancel");
			Click("FacebookButton");
			Assert.False(PermanentObjects.Instance.Loading.activeSelf);
			Assert.True(Shows(confirm, "facebook_login_failed", 35));
			Assert.False(SocialsManager.IsLoggedIn(PlatformType.Facebook));

			// Retry subscribes again, and each answer unsubscribes: a failure shows the prompt once more.
			// (The first prompt's closing then hides the shared dialog again 0.4 s later.)
			Environment.SetEnvironmentVariable("FB_LOGIN", "fail");
			// OK retries, this time failing; the same prompt returns and the cancel handler is
			// null again, so the retry left no subscription behind.
			Click("ConfirmDialogOK");
			Assert.True(Shows(confirm, "facebook_login_failed", 35));
			Assert.False(PermanentObjects.Instance.Loading.activeSelf);
			Assert.Null(SocialsManager.OnLoginCancelled);
			// Lets the first prompt's delayed hide pass before the next step.
			Session.Run(0.5f);

			// Signed in, a cancelled invitation offers a retry.
			Environment.SetEnvironmentVariable("FB_LOGIN", null);
			SignIn();
			// With the player signed in, a cancelled invitation offers a retry, and a retry with
			// FB_SHARE cleared succeeds and leaves the confirm dialog closed.
			Environment.SetEnvironmentVariable("FB_SHARE", "cancel");
			Click("ShareButton");
			Assert.True(Shows(confirm, "invitation_failed", 35));
			Environment.SetEnvironmentVariable("FB_SHARE", null);
			Click("ConfirmDialogOK");
			Assert.True(Shows(Dialogs.Notification, "invitation_done", 55));
			Session.Run(0.5f);
			Assert.False(confirm.gameObject.activeSelf);
		}
		finally { Reset(); }
	}

	[Fact]
	public void LoginWithAProfileOfAnotherPlayerLoadsThatPlayersSave()
	{
		ToMain();
		// A second device: its own player, a save as a device that has run saves it (with no language, as
		// when its player never changed it) and the Facebook profile linked to it.
		var http = new HttpClient();
		// Posts a form with the game ID added to a server path, parses the JSON reply and fails
		// the test with the path and reply when isError is set.
		Func<string, Dictionary<string, string>, JObject> post = (path, form) =>
		{
			form["GameId"] = API.GameName;
			var reply = http.PostAsync(Server.Url + path, new FormUrlEncodedContent(form)).Result;
			JObject json = JObject.Parse(reply.Content.ReadAsStringAsync().Result);
			Assert.False((bool)json["isError"], path + ": " + json);
			return json;
		};
		// Creates a second player, gives it a save with one int and the had_run flag, then links
		// the profile social-other to it.
		JObject other = post("player/login_with_custom_id.php", new Dictionary<string, string> { { "CustomId", "social-tests-second-device" } });
		string token = (string)other["Token"];
		post("sync/save.php", new Dictionary<string, string> { { "Token", token }, { "Value", "{\"int\":{\"social.other\":7},\"bool\":{\"had_run\":true}}" }, { "Ver", "0" } });
		post("player/login_with_facebook.php", new Dictionary<string, string> { { "Token", token }, { "ProfileId", "social-other" } });
		// Queued changes are saved first, so the login sends none, and the load that wipes the
		// local save runs in a prefs folder of its own.
		if (StorageItemsManager.SaveStackLength() > 5) StatusLoaderManager.SaveStatusToServer();
		Assert.True(Session.RunUntil(() => StorageItemsManager.SaveStackLength() <= 5, 10));
		// The data version and a unique temporary prefs folder let the login's load replace the
		// save without touching this device's own one.
		int version = StorageItemsManager.DataVersion.Get();
		string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-social-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", prefs);
		try
		{
			Environment.SetEnvironmentVariable("FB_USER_ID", "social-other");
			Click("FacebookButton");
			Assert.True(Session.RunUntil(() => !PermanentObjects.Instance.Loading.activeSelf, 10));
			// The login switches to the other player's ID and loads its save, so social.other
			// reads 7.
			Assert.Equal(int.Parse((string)other["PlayerID"]), Player.IdWithFacebook);
			Assert.NotEqual(Player.IdWithCustomId, Player.IdWithFacebook);
			Assert.Equal(Player.IdWithFacebook, Player.Id);
			Assert.Equal(7, IntStorageItem.Get("social.other"));
			// With no language loaded, texts and the settings screen use the default one.
			Assert.Equal(DictionaryManager.Get("ok", DictionaryManager.DefaultLang.ToString()), DictionaryManager.Get("ok"));
			var exceptions = new List<string>();
			// Collects every exception logged while the settings scene loads; the handler is
			// removed in the finally so it cannot outlive the check.
			Application.LogCallback log = (m, s, t) => { if (t == LogType.Exception) exceptions.Add(m); };
			Application.logMessageReceived += log;
			try { Session.Load("settings"); }
			finally { Application.logMessageReceived -= log; }
			Assert.Empty(exceptions);
			Session.Load("main");
		}
		finally
		{
			Reset();
			// Back to this device's own save, its version and player, as start-up signs in.
			Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", Session.PrefsDir);
			if (System.IO.Directory.Exists(prefs)) System.IO.Directory.Delete(prefs, true);
			StorageItemsManager.DataVersion.Set(version).Save();
			Player.Id = 0;
			API.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = GameManager.DeviceCustomId }, Player.OnLogin);
			Assert.True(Session.RunUntil(() => Player.Id == Player.IdWithCustomId, 10));
		}
	}

	[Fact]
	public void ScreenshotShareUploadsWhenSignedInElseAsksToSignIn()
	{
		ToMain();
		try
		{
			// Without a login the share asks to sign in first in the info dialog.
			ShareScreenOnFacebook.ShareScreenShotOnFacebook();
			Assert.True(Shows(Dialogs.InfoDialog, "share_screen_on_facebook_sign_first", 35));
			Dialogs.InfoDialog.Hide();

			SignIn();
			ShareScreenOnFacebook.ShareScreenShotOnFacebook();
			Assert.True(Session.RunUntil(() => Shows(Dialogs.Notification, "share_screen_on_facebook_success", 55), 1));
			Dialogs.Notification.Hide();

			// A failed upload offers a retry; OK with FB_SHARE cleared uploads again and succeeds.
			Environment.SetEnvironmentVariable("FB_SHARE", "fail");
			ShareScreenOnFacebook.ShareScreenShotOnFacebook();
			Assert.True(Session.RunUntil(() => Shows(Dialogs.ConfirmDialog, "share_screen_on_facebook_failed", 35), 1));
			Environment.SetEnvironmentVariable("FB_SHARE", null);
			Click("ConfirmDialogOK");
			Assert.True(Session.RunUntil(() => Shows(Dialogs.Notification, "share_screen_on_facebook_success", 55), 1));
			// The failed share left no second subscription behind.
			Assert.Null(SocialsManager.OnShareScreenshotSuccess);
		}
		finally { Reset(); }
	}

	[Fact]
	public void SocialsManagerCallsReportThroughTheirDelegates()
	{
		ToMain();
		var seen = new List<string>();
		// Each handler records a label, so the list shows which callbacks ran and in what order.
		GetFriendsSuccessDelegate friends = (t, list) => seen.Add("friends " + list.Count);
		SocialActionFaileDelegate friendsFailed = (t, m) => seen.Add("friends failed " + m);
		AppRequestSuccessDelegate request = (t, id, to) => seen.Add("request " + string.Join(",", to));
		SocialActionFaileDelegate requestFailed = (t, m) => seen.Add("request failed " + m);
		SocialActionSuccessDelegate story = t => seen.Add("story");
		SocialActionFaileDelegate storyFailed = (t, m) => seen.Add("story failed " + m);
		SocialActionSuccessDelegate logout = t => seen.Add("logout");
		SocialsManager.OnGetFriendsSuccess += friends; SocialsManager.OnGetFriendsFailed += friendsFailed;
		SocialsManager.OnAppRequestSuccess += request; SocialsManager.OnAppRequestFailed += requestFailed;
		SocialsManager.OnShareStorySuccess += story; SocialsManager.OnShareStoryFailed += storyFailed;
		SocialsManager.OnLogoutSuccess += logout;
		try
		{
			// Before sign-in, GetFriends fails with "Not logged in"; after it, friends come back
			// empty.
			SocialsManager.GetFriends(PlatformType.Facebook);
			SignIn();
			SocialsManager.GetFriends(PlatformType.Facebook);
			SocialsManager.AppRequest(PlatformType.Facebook, "m", new[] { "a", "b" }, "t");
			SocialsManager.ShareStory(PlatformType.Facebook, "https://example.com/x", "n", "c", "d", null);
			// FB_SHARE set to cancel makes the app request report "cancelled"; set to fail, the
			// story reports "Dialog failed".
			Environment.SetEnvironmentVariable("FB_SHARE", "cancel");
			SocialsManager.AppRequest(PlatformType.Facebook, "m", "t");
			Environment.SetEnvironmentVariable("FB_SHARE", "fail");
			SocialsManager.ShareStory(PlatformType.Facebook, "https://example.com/x", "n", "c", "d", null);
			SocialsManager.Logout(PlatformType.Facebook);
			Assert.Equal(new[] { "friends failed Not logged in", "friends 0", "request a,b", "story",
				"request failed cancelled", "story failed Dialog failed", "logout" }, seen);
			Assert.False(SocialsManager.IsLoggedIn(PlatformType.Facebook));
			// Logout clears both the login and the stored connect flag.
			Assert.False(SocialsManager.GetConnectStorageItem(PlatformType.Facebook).Get());
		}
		finally
		{
			SocialsManager.OnGetFriendsSuccess -= friends; SocialsManager.OnGetFriendsFailed -= friendsFailed;
			SocialsManager.OnAppRequestSuccess -= request; SocialsManager.OnAppRequestFailed -= requestFailed;
			SocialsManager.OnShareStorySuccess -= story; SocialsManager.OnShareStoryFailed -= storyFailed;
			SocialsManager.OnLogoutSuccess -= logout;
			Reset();
		}
	}

	[Fact]
	public void FacebookExampleMenusCallFBAndShowTheResult()
	{
		ToMain();
		var go = new GameObject("FacebookExamples");
		// Adds a Facebook example menu by its type name, looked up in the assembly that holds
		// MenuBase.
		Func<string, MenuBase> menu = name =>
			(MenuBase)go.AddComponent(typeof(MenuBase).Assembly.GetType("Facebook.Unity.Example." + name));
		try
		{
			MenuBase token = menu("AccessTokenMenu"), events = menu("AppEvents"), links = menu("AppLinks"), pay = menu("Pay");

			// Presses the labelled button and runs one frame; before sign-in the token refresh
			// reports "Error: Not logged in".
			ConsoleBase.Press("Refresh Access Token");
			Session.Run(0.05f);
			Assert.Equal("Error: Not logged in", token.Status);
			SignIn();
			ConsoleBase.Press("Refresh Access Token");
			Session.Run(0.05f);
			Assert.StartsWith("Success: ", token.Status);

			ConsoleBase.Press("Log FB App Event");
			Session.Run(0.05f);
			Assert.Equal("Logged FB.AppEvent", events.Status);
			// The app event's request is the last logged line, ending in the analytics path for
			// FB.AppId.
			Assert.EndsWith("/analytics/" + FB.AppId, LogView.Lines[LogView.Lines.Count - 1]);

			ConsoleBase.Press("Fetch Deferred App Link");
			Session.Run(0.05f);
			Assert.StartsWith("Success: ", links.Status);

			// Pay for the product points ends in "Error: Not paid".
			ConsoleBase.EnterText("Product: ", "points");
			ConsoleBase.Press("Call Pay");
			Session.Run(0.05f);
			Assert.Equal("Error: Not paid", pay.Status);
		}
		finally
		{
			UnityEngine.Object.Destroy(go);
			Reset();
		}
	}
}
