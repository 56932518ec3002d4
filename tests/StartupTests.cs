using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests : GameTest
{
	[Fact]
	public void SplashLoadsEveryStepThenMain()
	{
		Game.Start(Server.Start());
		Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "main", 30));
		foreach (var step in GameLoadingProgressManager.ProgressSteps) Assert.Equal(100, step.Value.Percent);
		Assert.StartsWith("Empty", Game.Find("PlayerName").GetComponent<UnityEngine.UI.Text>().text);
	}
}
