/*
 * Builds the bridge level: its scene objects, its physics layers and its vehicle and tool prefabs.
 * Bosphorous lays out the deck, the two spawn points, three lanes and two trigger checkpoints. It
 * then wires the manager made by LevelCommon to the crowd, the added power, the vehicle and tool
 * managers and the finish screen. The vehicle and tool managers share one health slider prefab.
 * BosphorusLayers names layers 8 to 12, and BosphorusPrefabs registers one prefab per enemy model,
 * rev model and tool under a Resources path. Place and Box are the helpers every builder here uses
 * for positioned children and box colliders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The bridge runs along x (enemies from x -60 drive +x, revs from x 60 drive -x) with its deck's
	// top at y 0; lanes at z -12, 0, 12. Vehicle and tool boxes float just above the deck, so only the
	// tools' ray meets it.
	const int EnemyVehicleLayer = 8, RevVehicleLayer = 9, CheckPointLayer = 10, DragItemLayer = 11, FloorLayer = 12;

	/// <summary>
	/// Nine enemy models; each becomes the prefab at "Vehicles/Enemy/&lt;model&gt;" in
	/// BosphorusPrefabs.
	/// </summary>
	static readonly string[] EnemyModels =
		{ "MilitaryCar", "Hummer", "Soldiers Car With Cloth", "SoldiersTruck", "MiletaryCarwithGun", "Soldiers Carier", "Tank", "Two Canon Tank", "Chain-Tank" };
	/// <summary>
	/// Nine rev models, registered under "Vehicles/Rev/&lt;model&gt;" on RevVehicleLayer.
	/// </summary>
	static readonly string[] RevModels = { "Car 01", "Car 05", "Car 07", "Car 09", "Car 015", "Car 012", "Car 013", "FireTruck", "Car 014" };
	/// <summary>
	/// These are not prefab paths: they only name the sprites that Sprites makes for
	/// VehiclesManager.VehiclesSprites, in this order.
	/// </summary>
	static readonly string[] RevNames = { "Hatchback", "Sedan", "4Wheeled", "BigArmed", "MiddleTruck", "BigTruck", "FireTruck", "Bus" };
	/// <summary>
	/// Each name is both a prefab path suffix under "Vehicles/Tools/" and a sprite name for
	/// VehiclesToolsManager. "Vegetable" is the one tool built without FireableVehicleTool.
	/// </summary>
	static readonly string[] ToolNames = { "Wheel", "Tree", "Barrel", "Vegetable" };

	/// <summary>
	/// The canvas must exist first, because LevelCommon and the managers below hang their UI on it.
	/// </summary>
	static void Bosphorous()
	{
		Transform canvas = Canvas("BosphorusCanvas");
		// Named BridgesSceneManager so that `send BridgesSceneManager METHOD` finds it; its
		// FinishUI is created as a BridgesFinishUI.
		var manager = LevelCommon<BridgesSceneManager, BridgesFinishUI>("BridgesSceneManager", canvas);
		manager.NextLevelName = "pick_level";
		// Information is created inside LevelCommon, so its key can only be set after that call
		// returns.
		manager.Information.InfoKey = "bridges_information";
		// None in the scene: set only when the crowd leaves a surviving enemy behind.
		EngineLoop.LeaveEmpty(manager, "NextEnemy");

		// The bridge object sits at the origin, so the local and world positions of its children
		// coincide.
		Transform bridge = new GameObject("Bridge").transform;
		// A solid floor box, with centre y -1 and height 2, spans y -2..0, so its top is y 0. It
		// is 160 long, covering x -80..80 beyond both spawn points at ±60, and 60 wide, covering
		// the lanes at z -12..12.
		Box(bridge.gameObject, FloorLayer, new Vector3(0, -1, 0), new Vector3(160, 2, 60), false);
		manager.Points = new BridgesPoints
		{
			EnemyPoint = Place("EnemyPoint", bridge, new Vector3(-60, 0, 0)),
			RevolutionsPoint = Place("RevolutionsPoint", bridge, new Vector3(60, 0, 0)),
			Lanes = new List<Transform>(),
		};
		// For i = 0, 1, 2 this gives Lane0 at z -12, Lane1 at z 0 and Lane2 at z 12.
		for (int i = 0; i < 3; i++) manager.Points.Lanes.Add(Place("Lane" + i, bridge, new Vector3(0, 0, -12 + 12 * i)));

		// Sits 8 units in from the enemies' spawn at x -60. Its trigger box is 6 wide, so it spans
		// x -55..-49; centred at y 5 with height 10, it spans y 0..10; and it is 60 deep, the full
		// deck width.
		var enemiesArea = Place("EnemiesAreaCheckPoint", bridge, new Vector3(-52, 0, 0)).gameObject.AddComponent<BridgesEnemiesAreaCheckPoint>();
		enemiesArea.Type = BridgesCheckPoint.BridgesCheckPointType.Enemy;
		Box(enemiesArea.gameObject, CheckPointLayer, new Vector3(0, 5, 0), new Vector3(6, 10, 60), true);
		// This checkpoint mirrors the enemy one on the revs' side: x 52 is 8 units in from their
		// spawn at 60.
		var lose = Place("LoseCheckPoint", bridge, new Vector3(52, 0, 0)).gameObject.AddComponent<BridgesLoseCheckPoint>();
		lose.Type = BridgesCheckPoint.BridgesCheckPointType.Rev;
		Box(lose.gameObject, CheckPointLayer, new Vector3(0, 5, 0), new Vector3(6, 10, 60), true);

		// A perspective camera; its zero euler angles are overwritten at once by the LookAt
		// towards the deck centre.
		Camera camera = MainCamera(new Vector3(-60, 80, 120), Vector3.zero, false);
		camera.transform.LookAt(Vector3.zero);
		camera.gameObject.AddComponent<Animator>();
		camera.gameObject.AddComponent<BridgesCameraScript>();

		// The crowd walks along its own z, turned to face the enemies (-x).
		var crowd = new GameObject("Crowd").AddComponent<BridgesCrowd>();
		// Yaw of -90 turns the crowd so that it faces -x, towards the enemies.
		crowd.transform.rotation = Quaternion.Euler(0, -90, 0);
		// Layer 0 is the default layer. The trigger box is 4 by 6 by 10 with centre y 3, so its
		// bottom rests at the deck top, y 0.
		Box(crowd.gameObject, 0, new Vector3(0, 3, 0), new Vector3(4, 6, 10), true);
		// Unity raises trigger events only when one of the pair has a Rigidbody. Kinematic and
		// without gravity, this one lets the crowd report contacts while physics never moves it.
		Rigidbody crowdBody = crowd.gameObject.AddComponent<Rigidbody>();
		crowdBody.isKinematic = true;
		crowdBody.useGravity = false;
		crowd.People = new List<BridgesCrowdMan>();
		// Three children, one per listed type, each with its own Animator, added to People in this
		// order.
		foreach (BridgesCrowdMan.BridgesCrowdManType type in new[] { BridgesCrowdMan.BridgesCrowdManType.Angry, BridgesCrowdMan.BridgesCrowdManType.Waving, BridgesCrowdMan.BridgesCrowdManType.HoldingFlag })
		{
			var man = new GameObject("CrowdMan" + type).AddComponent<BridgesCrowdMan>();
			man.transform.SetParent(crowd.transform);
			man.Type = type;
			man.Anim = man.gameObject.AddComponent<Animator>();
			crowd.People.Add(man);
		}
		// The crowd's Enemy, like the manager's NextEnemy, is left unassigned in the built scene.
		EngineLoop.LeaveEmpty(crowd, "Enemy");

		var power = new GameObject("BridgesAddedPower").AddComponent<BridgesAddedPower>();
		power.Crowd = crowd;
		// The type from the parliament level is reused here: one item holding a fresh Material,
		// with red and yellow as the two colours.
		power.MaterialItems = new List<ParliamentAddedPowerMaterial> { new ParliamentAddedPowerMaterial { Material = new Material() } };
		power.Color1 = Color.red;
		power.Color2 = Color.yellow;

		// A single slider prefab, handed to both the vehicle and the tool manager.
		HealthSlider slider = HealthSliderPrefab();

		var vehicles = new GameObject("VehiclesManager").AddComponent<VehiclesManager>();
		vehicles.RevVehiclesButtons = Ui("RevVehiclesButtons", canvas).GetComponent<RectTransform>();
		vehicles.VehiclesButtonsLines = new List<GameObject>();
		// Three button rows (ButtonsLine0..2) under the rev buttons container.
		for (int i = 0; i < 3; i++) vehicles.VehiclesButtonsLines.Add(Ui("ButtonsLine" + i, vehicles.RevVehiclesButtons));
		vehicles.RevVehicleButton = ButtonPrefab<VehicleButtonUI>("RevVehicleButton");
		vehicles.HealthSlider = slider;
		vehicles.VehiclesSprites = Sprites(RevNames);

		var tools = new GameObject("VehiclesToolsManager").AddComponent<VehiclesToolsManager>();
		tools.ToolsWrapper = Ui("ToolsWrapper", canvas);
		// This RectTransform is also the manager's ToolsTutorialDestination below.
		tools.RevVehiclesButtons = Ui("ToolsButtons", tools.ToolsWrapper.transform).GetComponent<RectTransform>();
		tools.RevVehicleButton = ButtonPrefab<VehicleToolButtonUI>("ToolButton");
		tools.HealthSlider = slider;
		tools.VehiclesToolsSprites = Sprites(ToolNames);
		manager.ToolsTutorialDestination = tools.RevVehiclesButtons;

		// The cast holds because LevelCommon was called with BridgesFinishUI. Both the win and
		// lose sides get a percent label, a 0..100 slider and an ad button that calls
		// manager.ShowRewardedAd.
		var finish = (BridgesFinishUI)manager.FinishUI;
		(finish.WinProgressPercent, finish.WinProgressPercentSlider, finish.WinRewardedAdObjectWrapper) = FinishSide("Win", finish.Win, manager.ShowRewardedAd);
		(finish.LoseProgressPercent, finish.LoseProgressPercentSlider, finish.LoseRewardedAdObjectWrapper) = FinishSide("Lose", finish.Lose, manager.ShowRewardedAd);
	}

	/// <summary>
	/// Layer numbers 8 to 12 come from the constants above, so a prefab's layer and its layer name
	/// stay in step.
	/// </summary>
	static void BosphorusLayers()
	{
		LayerMask.SetLayerName(EnemyVehicleLayer, "EnemyVehicle");
		LayerMask.SetLayerName(RevVehicleLayer, "RevVehicle");
		LayerMask.SetLayerName(CheckPointLayer, "CheckPoint");
		LayerMask.SetLayerName(DragItemLayer, "DragItem");
		LayerMask.SetLayerName(FloorLayer, "Floor");
		// Objects on DragItem and Floor get no collision or trigger contact with each other;
		// raycasts are not affected by this call.
		Physics.IgnoreLayerCollision(DragItemLayer, FloorLayer);
	}

	// Vehicles get their Rigidbody, health and drive sound from VehiclesManager; tools from
	// VehiclesToolsManager.
	static void BosphorusPrefabs()
	{
		// Paths join a folder with the model name, such as "Vehicles/Enemy/Tank".
		foreach (string model in EnemyModels) Resources.Register("Vehicles/Enemy/" + model, VehiclePrefab(model, EnemyVehicleLayer));
		foreach (string model in RevModels) Resources.Register("Vehicles/Rev/" + model, VehiclePrefab(model, RevVehicleLayer));
		foreach (string tool in ToolNames) Resources.Register("Vehicles/Tools/" + tool, ToolPrefab(tool, tool != "Vegetable"));
	}

	/// <summary>
	/// The solid box has centre y 1.2 and height 2, so it spans y 0.2..2.2 and hovers above the
	/// deck top. Box also sets the root's layer.
	/// </summary>
	static GameObject VehiclePrefab(string model, int layer)
	{
		return EngineLoop.Prefab(root =>
		{
			root.name = model;
			root.layer = layer;
			Vehicle vehicle = root.AddComponent<Vehicle>();
			Box(root, layer, new Vector3(0, 1.2f, 0), new Vector3(6, 2, 4), false);
			// Body hangs under Model, and Model carries the Animator. Its material has a 4 by 4
			// texture, so mainTexture is never null.
			Transform body = new GameObject("Model", typeof(Animator)).transform;
			body.SetParent(root.transform);
			vehicle.VehcicleBody = new GameObject("Body").AddComponent<Renderer>().gameObject;
			vehicle.VehcicleBody.transform.SetParent(body);
			vehicle.VehcicleBody.GetComponent<Renderer>().sharedMaterial = new Material { mainTexture = new Texture2D(4, 4) };
			vehicle.Wheels = new List<Transform>();
			// Two wheels and one light, all at the Model's origin.
			for (int i = 0; i < 2; i++) vehicle.Wheels.Add(Place("Wheel" + i, body, Vector3.zero));
			vehicle.Lights = new List<Transform> { Place("Light", body, Vector3.zero) };
			Transform canvas = Canvas("VehicleCanvas", root.transform);
			vehicle.GainedPointsText = Label("GainedPoints", canvas);
			vehicle.GainedPointsText.gameObject.AddComponent<Animation>();
		});
	}

	/// <summary>
	/// The trigger box is 3 by 2 by 4 and spans y 0.2..2.2. It is kept as tool.Collider, and Box
	/// puts the root on DragItemLayer.
	/// </summary>
	static GameObject ToolPrefab(string name, bool fireable)
	{
		return EngineLoop.Prefab(root =>
		{
			root.name = name;
			root.layer = DragItemLayer;
			VehicleTool tool = root.AddComponent<VehicleTool>();
			tool.Collider = Box(root, DragItemLayer, new Vector3(0, 1.2f, 0), new Vector3(3, 2, 4), true);
			tool.Anim = new GameObject("Model").AddComponent<Animator>();
			tool.Anim.transform.SetParent(root.transform);
			// Base is a direct child of the root, beside Model, not under it.
			tool.VehcicleToolBase = new GameObject("Base").AddComponent<Renderer>().gameObject;
			tool.VehcicleToolBase.transform.SetParent(root.transform);
			if (fireable) root.AddComponent<FireableVehicleTool>();
			Canvas("ToolCanvas", root.transform);
		});
	}

	/// <summary>
	/// Returns the HealthSlider component of the prefab's root, not the GameObject.
	/// </summary>
	static HealthSlider HealthSliderPrefab()
	{
		return EngineLoop.Prefab(root =>
		{
			root.name = "HealthSlider";
			root.AddComponent<RectTransform>();
			Slider s = root.AddComponent<Slider>();
			// Slider's minimum stays at its default of 0, so the range is 0..100.
			s.maxValue = 100;
			s.fillRect = Ui<Image>("Fill", root.transform).GetComponent<RectTransform>();
			// None in the prefab: Awake takes the Slider beside it.
			EngineLoop.LeaveEmpty(root.AddComponent<HealthSlider>(), "Slider");
		}).GetComponent<HealthSlider>();
	}

	/// <summary>
	/// The GameButtonUI constraint is what lets one builder fill Rect, Button, Icon, LoadingImage
	/// and RemainingCount for both button kinds.
	/// </summary>
	static GameObject ButtonPrefab<T>(string name) where T : GameButtonUI
	{
		return EngineLoop.Prefab(root =>
		{
			root.name = name;
			RectTransform rect = root.AddComponent<RectTransform>();
			rect.sizeDelta = new Vector2(100, 60);
			T b = root.AddComponent<T>();
			b.Rect = rect;
			b.Button = root.AddComponent<Button>();
			b.Icon = Ui<Image>("Icon", root.transform);
			b.LoadingImage = Ui<Image>("Loading", root.transform);
			b.RemainingCount = Label("RemainingCount", root.transform);
		});
	}

	/// <summary>
	/// Each sprite covers a whole fresh 4 by 4 texture with a centred pivot, and carries its name.
	/// The list keeps the order of names.
	/// </summary>
	static List<Sprite> Sprites(string[] names)
	{
		var sprites = new List<Sprite>();
		foreach (string n in names)
		{
			Sprite s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			s.name = n;
			sprites.Add(s);
		}
		return sprites;
	}

	/// <summary>
	/// The position is set after parenting, so it is a world position whatever the parent's
	/// placement.
	/// </summary>
	static Transform Place(string name, Transform parent, Vector3 position)
	{
		Transform t = new GameObject(name).transform;
		t.SetParent(parent);
		t.position = position;
		return t;
	}

	/// <summary>
	/// Box also overwrites the object's layer, so a call decides the layer last. The crowd uses
	/// layer 0.
	/// </summary>
	static BoxCollider Box(GameObject go, int layer, Vector3 center, Vector3 size, bool trigger)
	{
		go.layer = layer;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}
}
