using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's part as the game relies on it: a scene load, a stored pref and a coroutine timer.
public class EngineTests
{
	[Fact]
	public void AStoredSettingReachesThePrefsFileAndANotificationHidesAfterItsDuration()
	{
		Session.Load("main");
		Assert.Equal("main", SceneManager.GetActiveScene().name);
		bool tutorials = GameManager.IsTutorialsEnabled();
		GameManager.TutorialsEnabledSet(!tutorials);
		Assert.Contains("\"tutorials\": " + (tutorials ? 0 : 1), File.ReadAllText(Path.Combine(Session.PrefsDir, "prefs.json")));
		GameManager.TutorialsEnabledSet(tutorials);

		Dialogs.Notification.Hide();
		Dialogs.Notification.SetText("note").SetDuration(2).Show();
		Session.Run(1.5f);
		Assert.True(Dialogs.Notification.gameObject.activeSelf);
		Assert.True(Session.RunUntil(() => !Dialogs.Notification.gameObject.activeSelf, 1));
	}
}
