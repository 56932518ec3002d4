/*
 * Each fact drives the booted game against the test server, or against a local HttpListener on a
 * free port, and waits for replies by stepping frames through Session.RunUntil. Saves and loads go
 * through StatusLoaderManager, StorageItemsManager's queue and the Synchronizer events, and the
 * queue length tells what is still unsent. Statics changed for a test, such as the prefs folder,
 * API.BaseURL, the player token, the event handlers, the active prefs backend and the current
 * culture, are set back in finally blocks so the facts that follow start from the booted state.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using UnityModules;
using UnityModules.DB;
using UnityModules.Services;
using Xunit;

// Cloud save and the server calls: a save loaded back on a fresh device, the typed errors, Retry, and the two prefs backends.
public class SyncTests
{
	/// <summary>
	/// The callback only stores the reply, so the helper steps frames for up to 10 s of game time;
	/// a null reply means none has come yet, and the fact fails with "no reply" if none arrives.
	/// </summary>
	static T Call<T>(Action<API.ProcessApiCallback<T>> send) where T : result
	{
		T reply = null;
		send(r => reply = r);
		Assert.True(Session.RunUntil(() => reply != null, 10), "no reply");
		return reply;
	}

	[Fact]
	public void QueuedChangesSavedThenLoadedOnAFreshDeviceComeBack()
	{
		Session.Boot();
		var audio = AudioSourcesManager.Instance;
		// The starting values are kept so the finally block can write them back into the session's
		// prefs.
		float sound = audio.SoundsVolume, music = audio.MusicVolume;
		bool notifications = GameManager.IsNotificationsEnabled();
		var lang = DictionaryManager.CurrentLang;
		var stars = new IntStorageItem("parliament_level_stars");
		int stars0 = stars.Get();
		string name = Player.DataStorage.GetString("DisplayName");
		string fresh = Path.Combine(Path.GetTempPath(), "game-sync-" + Guid.NewGuid().ToString("N"));
		int loadedVer = -1;
		Synchronizer.LoadSuccess loaded = v => loadedVer = v;
		try
		{
			audio.SoundVolumeStorage.Set(0.25f).Save();
			audio.MusicVolumeStorage.Set(0.75f).Save();
			GameManager.NotificationsEnabledSet(!notifications);
			stars.Set(2).Save();
			DictionaryManager.SetLanguage(lang.ToString());
			Player.DataStorage.Save();
			// Each Save above queues its key, so more than five changes wait to be sent.
			Assert.True(StorageItemsManager.SaveStackLength() > 5);
			StatusLoaderManager.SaveStatusToServer();
			// A save that reaches the server empties the queue, and the version it was stored
			// under is read next.
			Assert.True(Session.RunUntil(() => StorageItemsManager.SaveStackLength() == 0, 10));
			int savedVer = StorageItemsManager.DataVersion.Get();

			// Another device: an empty prefs folder, the same player signed in.
			Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", fresh);
			// The new prefs folder holds nothing, so the static read of the stars gives 0.
			Assert.Equal(0, IntStorageItem.Get("parliament_level_stars"));
			// Changes still queued when the load replaces the data.
			stars.Set(1).Save();
			audio.SoundVolumeStorage.Set(0.5f).Save();
			Synchronizer.OnLoadSuccess += loaded;
			StatusLoaderManager.LoadStatusFromServer();
			Assert.True(Session.RunUntil(() => loadedVer >= 0, 10));
			// The loaded data wins over the changes queued after the switch: sound reads 0.25
			// rather than 0.5, and stars 2 rather than 1.
			Assert.Equal(0.25f, audio.SoundsVolume);
			Assert.Equal(0.75f, audio.MusicVolume);
			Assert.Equal(!notifications, GameManager.IsNotificationsEnabled());
			Assert.Equal(2, stars.Get());
			Assert.Equal(lang, DictionaryManager.CurrentLang);
			Assert.Equal(Player.Id, Player.DataStorage.GetInt("Id"));
			Assert.Equal(name, Player.DataStorage.GetString("DisplayName"));
			// The version is kept: the load stores the same one the save did.
			Assert.Equal(savedVer, StorageItemsManager.DataVersion.Get());
			// The success event reports one less than the stored version: a save stored as 4 loads
			// with the event reporting 3.
			Assert.Equal(loadedVer + 1, savedVer);
			// The load empties the queue, and a key changed again after it is queued anew.
			stars.Set(3).Save();
			Assert.Equal(1, StorageItemsManager.SaveStackLength());
		}
		finally
		{
			Synchronizer.OnLoadSuccess -= loaded;
			// The prefs folder is switched back first, so the original values are written into the
			// session's folder and not into the temporary one.
			Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", Session.PrefsDir);
			audio.SoundVolumeStorage.Set(sound).Save();
			audio.MusicVolumeStorage.Set(music).Save();
			GameManager.NotificationsEnabledSet(notifications);
			stars.Set(stars0).Save();
			DictionaryManager.SetLanguage(lang.ToString());
			if (Directory.Exists(fresh)) Directory.Delete(fresh, true);
		}
	}

	[Fact]
	public void AChangeSavedWhileASaveIsOnItsWayGoesWithTheNextSave()
	{
		Session.Boot();
		var stars = new IntStorageItem("parliament_level_stars");
		int stars0 = stars.Get();
		var sync = new WWWSynchronizer();
		int saves = 0;
		Synchronizer.SaveSuccess saved = v => saves++;
		Synchronizer.OnSaveSuccess += saved;
		try
		{
			// One change is queued and sent; the changes made before its reply comes in must not
			// be lost.
			stars.Set(stars0 + 1).Save();
			StorageItemsManager.SaveStackToServer(sync);
			// A key already sent changes again, and a new one is added.
			stars.Set(stars0 + 2).Save();
			new BoolStorageItem("sync.on_the_way").Set(true).Save();
			Assert.True(Session.RunUntil(() => saves == 1, 10));
			// After the first save succeeds, the stars key, changed again, and the new bool key
			// both remain queued.
			Assert.Equal(2, StorageItemsManager.SaveStackLength());
			StorageItemsManager.SaveStackToServer(sync);
			Assert.True(Session.RunUntil(() => saves == 2, 10));
			Assert.Equal(0, StorageItemsManager.SaveStackLength());
		}
		finally
		{
			Synchronizer.OnSaveSuccess -= saved;
			stars.Set(stars0).Save();
		}
	}

	[Fact]
	public void ALocalLoadWithNoFileFailsAndAListClearedBeforeItIsReadIsCleared()
	{
		Session.Boot();
		Error loadError = Error.None;
		Synchronizer.LoadError failed = e => loadError = e;
		Synchronizer.OnLoadError += failed;
		// The handler is removed in finally so the static event does not keep it if Load throws.
		try { new DummySynchronizer().Load(); }
		finally { Synchronizer.OnLoadError -= failed; }
		// With no local file the dummy load reports ServiceNotAvailable.
		Assert.Equal(Error.ServiceNotAvailable, loadError);

		// PushToStack false keeps these writes off the save queue; the list is cleared by a second
		// item that never read it, and must still read back empty.
		new ListStorageItem<string>("sync.list", new System.Collections.Generic.List<string> { "a" }) { PushToStack = false }.Save();
		new ListStorageItem<string>("sync.list") { PushToStack = false }.Clear();
		Assert.Equal(0, new ListStorageItem<string>("sync.list").Count);
	}

	[Fact]
	public void ServerErrorsComeBackTyped()
	{
		Session.Boot();
		string token = API.PlayerToken;
		try
		{
			// A missing token comes back as MissingData and an unknown one as InvalidToken; the
			// real token is put back in finally.
			API.PlayerToken = null;
			Assert.Equal(Error.MissingData, Call<SynchronizerLoadResult>(cb => API.SynchronizerLoad(new SynchronizerLoadRequest(), cb)).Error);
			API.PlayerToken = "no-such-token";
			Assert.Equal(Error.InvalidToken, Call<SynchronizerLoadResult>(cb => API.SynchronizerLoad(new SynchronizerLoadRequest(), cb)).Error);
		}
		finally { API.PlayerToken = token; }
		// "[1]" is JSON but an array, not an object, so the save is refused as WrongDataPassed.
		var notAnObject = Call<SynchronizerSaveResult>(cb => API.SynchronizerSave(new SynchronizerSaveRequest { Value = "[1]", Ver = 0 }, cb));
		Assert.True(notAnObject.isError);
		Assert.Equal(Error.WrongDataPassed, notAnObject.Error);
		// A save from a device behind the server's version is a conflict, and is not stored.
		Assert.Equal(Error.Conflict, Call<SynchronizerSaveResult>(cb =>
			API.SynchronizerSave(new SynchronizerSaveRequest { Value = "{\"int\":{\"sync.stale\":1}}", Ver = -1 }, cb)).Error);
		// A display name of one space is refused as InvalidDisplayName.
		Assert.Equal(Error.InvalidDisplayName, Call<UpdateDisplayNameResult>(cb =>
			API.UpdateDisplayName(new UpdateDisplayNameRequest { DisplayName = " " }, cb)).Error);
		// Cleared after these deliberate errors so no later test starts with one recorded.
		API.LastErrorMethod = null;
	}

	[Fact]
	public void NoServerKeepsTheQueueGarbageIsNotAvailableRetryResendsAndAMalformedSaveWipesNothing()
	{
		Session.Boot();
		int port = Server.FreePort();
		string answer = "<html>down for maintenance</html>";
		HttpListener listener = null;
		string baseUrl = API.BaseURL;
		// Nothing listens on this port yet, so every call fails at the connection.
		API.BaseURL = "http://127.0.0.1:" + port + "/api/";
		var stars = new IntStorageItem("parliament_level_stars");
		int stars0 = stars.Get(), ver0 = StorageItemsManager.DataVersion.Get();
		var lang = DictionaryManager.CurrentLang;
		Error loadError = Error.None;
		Synchronizer.LoadError failed = e => loadError = e;
		Synchronizer.SaveError saveFailed = null;
		try
		{
			// A save that does not reach the server keeps its queued changes.
			foreach (string key in new[] { "points", "added_power", "parliament_level_stars", "bridges_level_stars" })
				StorageItemsManager.PushToIntStack(key);
			StorageItemsManager.PushToFloatStack("sound_volume");
			StorageItemsManager.PushToFloatStack("music_volume");
			// Four int keys and two float keys are queued; the failed save must leave exactly this
			// count.
			int queued = StorageItemsManager.SaveStackLength();
			Error saveError = Error.None;
			saveFailed = e => saveError = e;
			Synchronizer.OnSaveError += saveFailed;
			StatusLoaderManager.SaveStatusToServer();
			Assert.True(Session.RunUntil(() => saveError != Error.None, 10));
			Assert.Equal(Error.InternetConnection, saveError);
			Assert.Equal(queued, StorageItemsManager.SaveStackLength());

			var replies = new System.Collections.Generic.List<SynchronizerLoadResult>();
			// A direct load to the same port fails the same way, with InternetConnection.
			API.SynchronizerLoad(new SynchronizerLoadRequest(), r => replies.Add(r));
			Assert.True(Session.RunUntil(() => replies.Count == 1, 10));
			Assert.Equal(Error.InternetConnection, replies[0].Error);

			// From here the port answers each call with whatever answer holds at that moment.
			listener = Server.Answering(port, path => answer);
			// Retry sends the failed call again, to the address it first went to.
			API.BaseURL = baseUrl;
			API.Retry();
			Assert.True(Session.RunUntil(() => replies.Count == 2, 10));
			// An HTML page is not a reply the client can read, so it comes back as
			// ServiceNotAvailable.
			Assert.Equal(Error.ServiceNotAvailable, replies[1].Error);
			answer = "{\"isError\":false,\"Value\":\"{}\",\"Ver\":3}";
			API.Retry();
			Assert.True(Session.RunUntil(() => replies.Count == 3, 10));
			Assert.False(replies[2].isError);
			Assert.Equal(3, replies[2].Ver);
			// The last call succeeded, so a further Retry sends nothing and the reply count stays
			// at 3.
			API.Retry();
			Session.Run(0.3f);
			Assert.Equal(3, replies.Count);

			// A save that is not JSON: the load fails and nothing local is wiped.
			answer = "{\"isError\":false,\"Value\":\"{\\\"int\\\":{\\\"parliament_level_stars\\\":3},\",\"Ver\":9}";
			// The loads go to the listener again, now answering a Value that is cut off
			// mid-object.
			API.BaseURL = "http://127.0.0.1:" + port + "/api/";
			Synchronizer.OnLoadError += failed;
			StatusLoaderManager.LoadStatusFromServer();
			Assert.True(Session.RunUntil(() => loadError != Error.None, 10));
			Assert.Equal(Error.WrongDataPassed, loadError);
			// Stars, data version and language are unchanged, so the failed load wiped nothing.
			Assert.Equal(stars0, stars.Get());
			Assert.Equal(ver0, StorageItemsManager.DataVersion.Get());
			Assert.Equal(lang, DictionaryManager.CurrentLang);
			// The failed load leaves no StatusLoaderManager handler on the success event.
			Assert.Null(Synchronizer.OnLoadSuccess?.GetInvocationList().FirstOrDefault(d => d.Method.DeclaringType == typeof(StatusLoaderManager)));
		}
		finally
		{
			Synchronizer.OnLoadError -= failed;
			Synchronizer.OnSaveError -= saveFailed;
			API.BaseURL = baseUrl;
			API.LastErrorMethod = null;
			listener?.Close();
		}
	}

	[Fact]
	public void BothPrefsBackendsKeepEveryTypeAndDictionariesReadMissingKeysAsEmpty()
	{
		Session.Boot();
		// PushToStack false keeps these writes off the save queue; n drives all four types, so 7
		// gives 7, 7.5, true.
		Action<int, string> write = (n, s) =>
		{
			new IntStorageItem("sync.prefs.int") { PushToStack = false }.Set(n).Save();
			new FloatStorageItem("sync.prefs.float") { PushToStack = false }.Set(n + 0.5f).Save();
			new BoolStorageItem("sync.prefs.bool") { PushToStack = false }.Set(n % 2 == 1).Save();
			new StringStorageItem("sync.prefs.string") { PushToStack = false }.Set(s).Save();
		};
		Action<int, string> read = (n, s) =>
		{
			Assert.Equal(n, new IntStorageItem("sync.prefs.int").Get());
			Assert.Equal(n + 0.5f, new FloatStorageItem("sync.prefs.float").Get());
			Assert.Equal(n % 2 == 1, new BoolStorageItem("sync.prefs.bool").Get());
			Assert.Equal(s, new StringStorageItem("sync.prefs.string").Get());
		};
		try
		{
			// The quotes in the string check that it is stored as text and read back exactly.
			write(7, "plain \"7\"");
			read(7, "plain \"7\"");
			// The obscured backend keeps its own values: nothing is carried across.
			UnityModulesPrefs.Activate<UnityModulesObscuredPrefs>();
			// The obscured backend starts empty for this key, so the int reads 0, not 7.
			Assert.Equal(0, new IntStorageItem("sync.prefs.int").Get());
			// A negative number and non-ASCII text go through the obscured backend unchanged.
			write(-8, "gizli ş");
			read(-8, "gizli ş");
			UnityModulesPrefs.Activate<UnityModulesUnityPlayerPrefs>();
			// Back on the plain backend, the values from before are intact, untouched by the
			// obscured writes.
			read(7, "plain \"7\"");
		}
		finally { UnityModulesPrefs.Activate<UnityModulesUnityPlayerPrefs>(); }

		// A decimal comma in the device's culture does not change what is stored.
		var culture = CultureInfo.CurrentCulture;
		var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		// The writes below run with "," as the decimal separator and are read back under the
		// original culture.
		CultureInfo.CurrentCulture = comma;
		try
		{
			var d = new DictionaryStorageItem("sync.dict") { PushToStack = false };
			d.SetInt("i", 3);
			d.SetFloat("f", 0.5f);
			d.SetBool("b", true);
			d.SetString("s", "t");
			d.SetString("n", "not a number");
			d.Save();
			CultureInfo.CurrentCulture = culture;
			var e = new DictionaryStorageItem("sync.dict");
			Assert.Equal((3, 0.5f, true, "t"), (e.GetInt("i"), e.GetFloat("f"), e.GetBool("b"), e.GetString("s")));
			// A key never set reads as 0, 0, false and null.
			Assert.Equal((0, 0f, false, (string)null), (e.GetInt("x"), e.GetFloat("x"), e.GetBool("x"), e.GetString("x")));
			// A string that is not a number reads as 0, 0 and false from the typed getters.
			Assert.Equal((0, 0f, false), (e.GetInt("n"), e.GetFloat("n"), e.GetBool("n")));
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}
}
