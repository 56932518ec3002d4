using System;
using System.Diagnostics;
using UnityModules.DB;
using UnityModules.Services;
using Xunit;

public class StartupTests
{
	[Fact]
	public void SplashLoadsEveryStepThenMain()
	{
		Session.Boot();
		foreach (var step in GameLoadingProgressManager.ProgressSteps) Assert.Equal(100, step.Value.Percent);
		Assert.Equal("V1.0 (local server)", GameSettings.Get("GAME_VERSION_LABEL"));
		Assert.True(Player.IdWithCustomId > 0);
		Assert.Equal(Player.IdWithCustomId, Player.Id);
		Assert.Equal(Player.Id.ToString(), API.PlayerId);
		Assert.False(string.IsNullOrEmpty(API.PlayerToken));
		// Only the start-up language's news (tr) is kept, its ids stored.
		Assert.Equal(new[] { 2 }, new ListStorageItem<int>("news_ids").Get());
		Assert.Equal(DictionaryManager.Language.tr, BreakingNewsManager.Messages[2].Lang);
		Assert.StartsWith("Son dakika", BreakingNewsManager.Messages[2].Text);
		// The first-run load answered "missing": start-up dropped its handlers and retries nothing.
		Assert.DoesNotContain(Synchronizer.OnLoadError?.GetInvocationList() ?? new Delegate[0], d => d.Target is GameInitializer);
	}
}

public class StartCommandTests
{
	// The start command as README gives it, pointed at the port, looking at the screen after 2 s and 8 s.
	static string Start(int port)
	{
		var start = new ProcessStartInfo("dotnet", "\"" + System.IO.Path.Combine(System.AppContext.BaseDirectory, "Host.dll") +
			"\" --api http://127.0.0.1:" + port + "/api/")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
		};
		start.Environment["UNITY_PREFS_DIR"] = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-start-" + port);
		using (Process host = Process.Start(start))
		{
			host.StandardInput.WriteLine("wait 2");
			host.StandardInput.WriteLine("look");
			host.StandardInput.WriteLine("wait 6");
			host.StandardInput.WriteLine("look");
			host.StandardInput.WriteLine("quit");
			string output = host.StandardOutput.ReadToEnd();
			host.WaitForExit();
			return output;
		}
	}

	// With no server listening at the address.
	[Fact]
	public void WithTheServerDownTheNoInternetNoticeShowsAndLoadingStillEnds()
	{
		string output = Start(Server.FreePort());
		Assert.Contains("error = InternetConnection", output);
		Assert.Contains("scene: splash", output);
		Assert.Matches("NotificationMessage: .+", output);
		// Every step is marked done on an error, so loading still ends in the main scene.
		Assert.Contains("scene: main", output);
	}

	// A server that answers the settings and gives every other call an empty reply, the device login too.
	[Fact]
	public void ADeviceLoginErrorShowsTheServerDownNoticeAndLoadingStillEnds()
	{
		int port = Server.FreePort();
		var server = Server.Answering(port, path => path.EndsWith("global/settings.php") ? "{\"isError\":false,\"StringValues\":[]}" : "");
		try
		{
			string output = Start(port);
			Assert.Contains("LoginWithCustomId error = ServiceNotAvailable", output);
			Assert.Contains("NotificationMessage: Sunucumuzu koruyoruz", output);
			Assert.Contains("scene: main", output);
		}
		finally { server.Close(); }
	}
}
