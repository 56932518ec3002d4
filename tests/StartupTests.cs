using System.Diagnostics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartupTests
{
	[Fact]
	public void SplashLoadsEveryStepThenMain()
	{
		Session.Boot();
		Assert.True(Session.ReachedMain);
		foreach (var step in GameLoadingProgressManager.ProgressSteps) Assert.Equal(100, step.Value.Percent);
		Assert.StartsWith("Empty", Game.Find("PlayerName").GetComponent<Text>().text);
	}
}
