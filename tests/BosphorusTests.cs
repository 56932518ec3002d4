using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The Bosphorus level through the host's scene: enemies, revs, tools, crowd and the finish.
public class BosphorusTests : IDisposable
{
	readonly bool tutorials;
	public BosphorusTests() { Session.Boot(); tutorials = GameManager.IsTutorialsEnabled(); }
	public void Dispose() { GameManager.TutorialsEnabledSet(tutorials); }

	static Vehicle Enemy => VehiclesManager.Instance.LastActivatedEnemyVehicle;
	static Vehicle Rev => VehiclesManager.Instance.LastActivatedRevVehicle;
	static BridgesPoints Points => BridgesSceneManager.Instance.Points;
	static VehicleDefinition RevDef(string name) => VehiclesDefinitions.GetVehicleDefintion(name, VehiclesManager.VehicleType.Rev);
	static VehicleToolDefinition ToolDef(string name) => VehiclesToolsDefinitions.GetVehicleToolDefintion(name);
	static bool Shown(GameItemDefinition d) => d.UIButton.gameObject.activeSelf;
	static float X(Component c) => c.transform.position.x;
	static void Use(GameItemDefinition d, int times) { for (int i = 0; i < times; i++) d.CalledItemDefinition(); }
	static string Text(string name) => Game.Find(name).GetComponent<Text>().text;

	static void Load(bool tutorials)
	{
		Session.Boot();
		GameManager.TutorialsEnabledSet(tutorials);
		Session.Load("Bosphorous");
	}

	// Loads the level and runs its intro until play starts.
	static void Play(bool tutorials = false)
	{
		Load(tutorials);
		Assert.True(Session.RunUntil(() => GameSceneManager.IsGamePlayStarted, 20), "play did not start");
	}

	// Points the touch at a spot on the bridge, as seen by the main camera.
	static void Touch(Vector3 world)
	{
		Vector3 v = Camera.main.WorldToViewportPoint(world);
		Input.mousePosition = new Vector3(v.x * Screen.width, v.y * Screen.height, 0);
	}

	// Drags the Wheel button's tool to a spot on the bridge and lets go.
	static VehicleTool DropWheel(Vector3 spot)
	{
		Assert.Equal("ToolButton(Clone).DragStarted", Game.Send("ToolButton(Clone)", "DragStarted", null));
		VehicleTool tool = Object.FindObjectsOfType<VehicleTool>().Single(t => t.IsFollowingTouch);
		// Aimed again each frame: the camera moves.
		for (int i = 0; i < 2; i++)
		{
			Touch(spot);
			Session.Run(0.05f);
		}
		Game.Send("ToolButton(Clone)", "DragEnded", null);
		return tool;
	}

	[Fact]
	public void IntroCollisionDestroysTheDummyAndStartsPlay()
	{
		Load(tutorials: true);
		Assert.True(Session.RunUntil(() => Enemy != null, 6));
		Vehicle enemy = Enemy;
		// The first definition with uses left, on lane 1 or 2 at the enemy point.
		Assert.Equal("Jeep", enemy.Definition.Name);
		Assert.Equal(1, enemy.Definition.UsedCount);
		Assert.Equal(X(Points.EnemyPoint), X(enemy), 0);
		Assert.Contains(enemy.transform.position.z, new[] { Points.Lanes[1].position.z, Points.Lanes[2].position.z });
		Assert.False(GameSceneManager.IsGamePlayStarted);

		Assert.True(Session.RunUntil(() => GameSceneManager.IsGamePlayStarted, 20));
		// Two hits: the dummy rev (50) is destroyed by the Jeep's attack 25, the Jeep (70) keeps 30.
		Assert.Equal("Hatchback", Rev.Definition.Name);
		Assert.Equal(0, Rev.Health.CurrentHealth);
		Assert.False(Rev.IsEnabled);
		Assert.Same(enemy, Enemy);
		Assert.Equal(30, enemy.Health.CurrentHealth);
		Assert.Equal(BridgesCameraMode.FollowingEnemy, BridgesCameraScript.Mode);
		Assert.NotNull(Game.Find("ToolsWrapper"));
		// The first tutorial pauses the game until a rev is called.
		Assert.True(UITutorial.Instance.IsShowingTutorial);
		Assert.False(GameSceneManager.GameIsPlaying);
	}

	[Fact]
	public void RevButtonSendsARevThatDamagesAndPushesTheEnemy()
	{
		Play(tutorials: true);
		VehicleDefinition hatchback = RevDef("Hatchback");
		var button = (VehicleButtonUI)hatchback.UIButton;
		Vehicle enemy = Enemy;

		Assert.Equal("RevVehicleButton(Clone).ClickedOnButton", Game.Send("RevVehicleButton(Clone)", "ClickedOnButton", null));
		Vehicle rev = Rev;
		Assert.True(rev.IsEnabled);
		Assert.Equal(X(Points.RevolutionsPoint), X(rev), 0);
		Assert.Equal(enemy.transform.position.z, rev.transform.position.z);
		// Calling hides the tutorial, resumes play and locks the buttons while the rev lives.
		Assert.False(UITutorial.Instance.IsShowingTutorial);
		Assert.True(GameSceneManager.GameIsPlaying);
		Assert.False(VehiclesManager.Instance.CanCallCar);
		Assert.False(button.Button.interactable);

		Assert.True(Session.RunUntil(() => enemy.Health.CurrentHealth < 30, 8));
		Assert.Equal(30 - hatchback.Attack, enemy.Health.CurrentHealth);
		Assert.Equal(50 - enemy.Attack, rev.Health.CurrentHealth);
		Session.Run(0.1f);
		Assert.True(enemy.GetComponent<Rigidbody>().velocity.x < 0, "enemy not pushed back");
		Assert.True(rev.GetComponent<Rigidbody>().velocity.x > 0, "rev not pushed back");
	}

	[Fact]
	public void DroppedToolBlocksTheEnemyAndTakesDamage()
	{
		Play();
		Vehicle enemy = Enemy;
		Assert.True(Session.RunUntil(() => enemy.IsPassingGas, 5));
		Vector3 spot = new Vector3(X(enemy) + 20, 0, enemy.transform.position.z);
		VehicleTool tool = DropWheel(spot);

		Assert.True(tool.gameObject.activeSelf);
		Assert.False(tool.Collider.isTrigger);
		Assert.Equal(spot.x, X(tool), 0);
		Assert.Equal(1, VehiclesToolsManager.CurrentActiveTools);
		Assert.Equal(1, ToolDef("Wheel").UsedCount);

		// The enemy runs into it: the wheel (health 1) breaks and the enemy is stopped short of it.
		Assert.True(Session.RunUntil(() => tool.Health.CurrentHealth == 0, 6));
		Assert.True(X(enemy) < X(tool), "enemy passed through the tool");
		Assert.False(enemy.IsPassingGas);
		Session.Run(0.1f);
		Assert.True(enemy.GetComponent<Rigidbody>().velocity.x <= 0);
		Assert.False(tool.gameObject.activeSelf);
		Assert.Equal(0, VehiclesToolsManager.CurrentActiveTools);
	}

	// The end of a dropped tool's cooldown takes off the button's own handler and no other.
	[Fact]
	public void ToolCooldownEndKeepsOtherListeners()
	{
		Play();
		GameButtonUI button = ToolDef("Wheel").UIButton;
		int heard = 0;
		button.OnWaitingTimeEnded += b => heard++;
		DropWheel(Points.Lanes[0].position);
		Session.Run(1.2f);
		DropWheel(Points.Lanes[0].position + new Vector3(20, 0, 0));
		Session.Run(1.2f);
		Assert.Equal(2, heard);
	}

	// Damage textures change this vehicle's own material, not the one its model shares.
	[Fact]
	public void DamageTexturesShowOnlyOnTheHitVehicle()
	{
		Session.Load("Bosphorous");
		Vehicle hit = VehiclesManager.Instance.VehiclesPoolLU["Tank"][0], other = VehiclesManager.Instance.VehiclesPoolLU["Tank"][1];
		Func<Vehicle, Material> body = v => v.VehcicleBody.GetComponent<Renderer>().sharedMaterial;
		hit.Enable(false);
		hit.Health.ItemIsHit(300);
		Assert.Same(hit.PartlyDestroyedTexture, body(hit).mainTexture);
		Assert.NotSame(hit.PartlyDestroyedTexture, body(other).mainTexture);
		hit.Health.ItemIsHit(300);
		Assert.Same(hit.DestroyedTexture, body(hit).mainTexture);
		Assert.NotSame(hit.DestroyedTexture, body(other).mainTexture);
	}

	[Fact]
	public void AddedPowerBringsTheCrowdIgnitesToolsAndStrengthensRevs()
	{
		Play();
		Vehicle enemy = Enemy;
		VehicleTool tool = DropWheel(new Vector3(X(enemy) + 20, 0, Points.Lanes[0].position.z));
		Game.Send("RevVehicleButton(Clone)", "ClickedOnButton", null);
		Vehicle rev = Rev;

		Assert.Equal("AddedPower.UseAddedPower", Game.Send("AddedPower", "UseAddedPower", null));
		Assert.True(GamePlayAddedPower.IsUsingAddedPower);
		BridgesCrowd crowd = BridgesCrowd.Instance;
		Assert.True(crowd.gameObject.activeSelf);
		Assert.Equal(X(Points.RevolutionsPoint), X(crowd), 0);
		Assert.Equal(enemy.transform.position.z, crowd.transform.position.z);
		Assert.Contains(BridgesSceneManager.Instance.LastUsedLaneIndex, BridgesSceneManager.Instance.BlockedLanes);
		Assert.Equal(BridgesCameraMode.FollowingCrowds, BridgesCameraScript.Mode);
		Assert.False(enemy.IsPassingGas);
		Assert.True(tool.IsOnFire);

		// The rev's attack 20 gains 15: the enemy's remaining 30 is gone in one hit.
		Assert.True(Session.RunUntil(() => enemy.Health.CurrentHealth < 30, 8));
		Assert.Equal(0, enemy.Health.CurrentHealth);
		Assert.Equal(1, BridgesSceneManager.Instance.DestroyedEnemiesCount);
		Assert.Equal(50 - enemy.Attack, rev.Health.CurrentHealth);
		Assert.True(X(crowd) < X(Points.RevolutionsPoint) - 5);

		// With every enemy used up the next call finds none and ends the game: 1 of 28 destroyed.
		foreach (VehicleDefinition d in VehiclesDefinitions.EnemiesDefinition) d.UsedCount = d.Count;
		Assert.True(Session.RunUntil(() => GameSceneManager.IsGamePlayEnded, 3));
		Assert.Equal("3%", Text("LoseProgressPercent"));
	}

	[Fact]
	public void EnemyReachingTheRevSideEndsTheGameAndARewardedAdSendsAFreshEnemy()
	{
		Play();
		Vehicle enemy = Enemy;
		Assert.True(Session.RunUntil(() => GameSceneManager.IsGamePlayEnded, 15));
		Assert.True(X(enemy) > 40);
		Assert.False(GameSceneManager.GameIsPlaying);
		Assert.NotNull(Game.Find("FinishLose"));
		Assert.Null(Game.Find("FinishWin"));
		Assert.Equal("0%", Text("LoseProgressPercent"));
		Assert.NotNull(Game.Find("LoseRewardedAd"));

		// With no ad ready nothing changes; the next ad sends one fresh enemy.
		Session.WithNoAdReady(() => Game.Send("LoseRewardedAdButton", "onClick", null));
		Assert.False(GameSceneManager.GameIsPlaying);
		Assert.Equal("LoseRewardedAdButton.onClick", Game.Send("LoseRewardedAdButton", "onClick", null));
		Assert.True(Session.RunUntil(() => BridgesSceneManager.Instance.HasUsedRewardedAd, 2));
		Assert.True(GameSceneManager.GameIsPlaying);
		Assert.Null(Game.Find("FinishUI"));
		Assert.True(Enemy.IsEnabled);
		Assert.Equal(70, Enemy.Health.CurrentHealth);
		Assert.Equal(X(Points.EnemyPoint), X(Enemy), 0);
		Assert.Equal(2, Enemy.Definition.UsedCount);

		// A canceled ad leaves no handler on the left level.
		Session.WithNoAdReady(() => Game.Send("RewardedAdButton", "onClick", null));
		Session.Load("main");
		Assert.False(Session.HoldsDestroyed(AdsManager.OnRewardedVideoSuccess));
	}

	[Fact]
	public void RevButtonsUnlockByUsesCoolDownAndRunOut()
	{
		Session.Load("Bosphorous");
		VehicleDefinition hatchback = RevDef("Hatchback"), sedan = RevDef("Sedan"), fourWheeled = RevDef("4Wheeled");
		Assert.True(Shown(hatchback));
		Assert.False(Shown(sedan));
		Use(hatchback, 2);
		Assert.False(Shown(sedan));
		Use(hatchback, 1);
		Assert.True(Shown(sedan));

		// Every condition must be met: 4Wheeled needs Hatchback 5 and Sedan 2.
		Use(hatchback, 2);
		Use(sedan, 1);
		Assert.False(Shown(fourWheeled));
		Use(sedan, 1);
		Assert.True(Shown(fourWheeled));

		// Cooldown: WaitTime after the last call; and no call while the buttons are locked.
		Assert.False(hatchback.CanCall());
		Session.Run(hatchback.WaitTime + 0.1f);
		Assert.True(hatchback.CanCall());
		VehiclesManager.Instance.CanCallCar = false;
		Assert.False(hatchback.CanCall());
		VehiclesManager.Instance.CanCallCar = true;
		Assert.True(hatchback.CanCall());

		// A rev's button goes once its Count is used up.
		Use(sedan, sedan.Count - 1 - sedan.UsedCount);
		Assert.True(Shown(sedan));
		Use(sedan, 1);
		Assert.False(Shown(sedan));
		// A typed NAME#N reaches the N-th active button: with the Sedan's gone, the second is 4Wheeled's.
		Game.Send("RevVehicleButton(Clone)#2", "ClickedOnButton", null);
		Assert.Equal("4Wheeled", Rev.Definition.Name);
	}

	[Fact]
	public void ToolsUnlockByUsesAndDropOnlyOnAFreeSpotOfTheBridge()
	{
		Session.Load("Bosphorous");
		VehicleToolDefinition wheel = ToolDef("Wheel"), tree = ToolDef("Tree"), barrel = ToolDef("Barrel"), vegetable = ToolDef("Vegetable");
		Assert.True(Shown(wheel));
		Use(wheel, 1);
		Assert.False(Shown(tree));
		Use(wheel, 1);
		Assert.True(Shown(tree));
		Use(tree, 2);
		Assert.True(Shown(barrel));
		Assert.False(Shown(vegetable));
		Use(barrel, 2);
		Assert.True(Shown(vegetable));

		Func<Vector3, bool> drop = spot =>
		{
			VehicleTool t = VehiclesToolsManager.Instance.ShowVehicleTool(wheel);
			Touch(spot);
			Session.Run(0.1f);
			bool ok = t.Dropped();
			Session.Run(0.1f);
			Assert.Equal(ok, t.gameObject.activeSelf);
			return ok;
		};
		Assert.False(drop(new Vector3(0, 0, -45)));        // off the bridge
		Assert.False(drop(Points.Lanes[0].position + new Vector3(52, 0, 0)));  // on the rev-side checkpoint
		Assert.True(drop(new Vector3(0, 0, -20)));
		Assert.False(drop(new Vector3(1, 0, -20)));         // on the tool just dropped
	}

	[Fact]
	public void HealthShowsThresholdsAndDestroysAtZero()
	{
		Session.Load("Bosphorous");
		Vehicle tank = VehiclesManager.Instance.VehiclesPoolLU["Tank"][0];
		tank.Enable(true);
		Session.Run(0.05f);
		HealthSlider slider = tank.Canvas.GetComponentInChildren<HealthSlider>();
		Image fill = slider.Slider.fillRect.GetComponent<Image>();
		CompassUI compass = Object.FindObjectsOfType<CompassUI>().Single(c => c.Destination == tank.transform);
		int destroyed = 0;
		tank.Health.OnItemDestroyed += () => destroyed++;

		// Health 500: shown as whole percentages; green above 65, yellow above 40, then red.
		tank.Health.ItemIsHit(170);
		Assert.Equal(66, slider.Slider.value);
		Assert.Equal(Color.green, fill.color);
		Assert.Equal("66%", compass.CompassText.text);
		tank.Health.ItemIsHit(5);
		Assert.Equal(Color.yellow, fill.color);
		Assert.NotSame(CompassManager.Instance.PartlyCompass, compass.Image.sprite);
		tank.Health.ItemIsHit(30);
		Assert.Same(CompassManager.Instance.PartlyCompass, compass.Image.sprite);
		tank.Health.ItemIsHit(90);
		Assert.Equal(41, slider.Slider.value);
		Assert.Equal(Color.yellow, fill.color);
		tank.Health.ItemIsHit(5);
		Assert.Equal(Color.red, fill.color);
		tank.Health.ItemIsHit(52);
		Assert.Same(CompassManager.Instance.DestroyedCompass, compass.Image.sprite);

		tank.Health.ItemIsHit(1000);
		Assert.Equal(0, tank.Health.CurrentHealth);
		Assert.Equal(1, destroyed);
		Assert.False(tank.IsEnabled);
		tank.Health.ItemIsHit(-10000);
		Assert.Equal(500, tank.Health.CurrentHealth);
	}
}
