/*
 * Builds the parliament level on top of LevelCommon. It adds a timer and healed and destroyed
 * labels to the status icons, two counts to each finish side, the added power and eight hit
 * points. Each hit point has models, sounds, a billboard label and a trigger. An airplane carries
 * a bomb child whose trigger meets a hit point's trigger only near the ground. The main camera
 * starts at the pose of a hidden orthographic view camera, which ParliamentCameraScript returns to
 * after the intro. MoveCamera is added but disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// Hit points lie on the ground (y 0), 60 units apart; the plane flies at height 100, so the bomb
	// under it meets no trigger until it falls onto its target.
	static readonly Vector3[] ParliamentHitPointPlaces =
	{
		new Vector3(-30, 0, -30), new Vector3(30, 0, -30), new Vector3(-90, 0, -30), new Vector3(90, 0, -30),
		new Vector3(-90, 0, 30), new Vector3(-30, 0, 30), new Vector3(30, 0, 30), new Vector3(90, 0, 30),
	};

	static void Parliament()
	{
		Transform canvas = Canvas("ParliamentCanvas");
		var manager = LevelCommon<ParliamentSceneManager, ParliamentFinishUI>("ParliamentSceneManager", canvas);
		// The name of the scene that follows this level.
		manager.NextLevelName = "Bosphorous";
		manager.Information.InfoKey = "parliament_information";

		// These go into GameStatusIcons, beside the rewarded ad button from LevelCommon.
		Transform status = manager.GameStatusIcons.transform;
		manager.HealedPointsText = Label("HealedPoints", status);
		manager.DestroyedPointsText = Label("DestroyedPoints", status);
		manager.Timer = Ui<GamePlayTimer>("Timer", status);
		manager.Timer.Text = Label("TimerText", manager.Timer.transform);

		// The cast holds because LevelCommon was called with ParliamentFinishUI. The counts are
		// added first, then FinishSide's percent, slider and ad offer.
		var finish = (ParliamentFinishUI)manager.FinishUI;
		finish.WinHealedCount = Label("WinHealedCount", finish.Win.transform);
		finish.WinNotHealedCount = Label("WinNotHealedCount", finish.Win.transform);
		(finish.WinProgressPercent, finish.WinProgressPercentSlider, finish.WinRewardedAdObjectWrapper) = FinishSide("Win", finish.Win, manager.ShowRewardedAd);
		finish.LoseHealedCount = Label("LoseHealedCount", finish.Lose.transform);
		finish.LoseNotHealedCount = Label("LoseNotHealedCount", finish.Lose.transform);
		(finish.LoseProgressPercent, finish.LoseProgressPercentSlider, finish.LoseRewardedAdObjectWrapper) = FinishSide("Lose", finish.Lose, manager.ShowRewardedAd);

		var added = new GameObject("ParliamentAddedPower").AddComponent<ParliamentAddedPower>();
		added.MaterialItems = new List<ParliamentAddedPowerMaterial> { new ParliamentAddedPowerMaterial { Material = new Material { name = "Parliament" } } };
		added.Color1 = Color.white;
		added.Color2 = Color.red;

		// No fields are set on the hit points manager here.
		new GameObject("ParliamentHitPointsManager").AddComponent<ParliamentHitPointsManager>();
		// All HitPointType values in declaration order. Point i takes index (i + 3) mod the count,
		// so HitPoint1 gets index 3 when there are more than three values, and later points wrap
		// round.
		var types = (ParliamentHitPointsManager.HitPointType[])System.Enum.GetValues(typeof(ParliamentHitPointsManager.HitPointType));
		for (int i = 0; i < ParliamentHitPointPlaces.Length; i++)
		{
			// The first target is a column, which outlasts the intro.
			ParliamentHitPoint point = ParliamentPoint("HitPoint" + (i + 1), ParliamentHitPointPlaces[i], types[(i + 3) % types.Length]);
			// FirstHitPoint is HitPoint1, at (-30, 0, -30).
			if (i == 0) manager.FirstHitPoint = point;
		}

		var plane = new GameObject("Airplane").AddComponent<ParliamentAirPlane>();
		// Same x as HitPoint1, 250 units back on z and 100 up.
		plane.transform.position = new Vector3(-30, 100, -250);
		manager.AirPlane = plane;
		var bomb = new GameObject("AirplaneBomb").AddComponent<ParliamentAirplaneBomb>();
		bomb.transform.SetParent(plane.transform);
		// Three units under the plane, at y 97. The 2-unit box spans y 96..98, while a hit point's
		// 10-unit trigger reaches only y 5, so there is no contact until the bomb has fallen.
		bomb.transform.localPosition = new Vector3(0, -3, 0);
		var bombBox = bomb.gameObject.AddComponent<BoxCollider>();
		bombBox.isTrigger = true;
		bombBox.size = new Vector3(2, 2, 2);
		// A kinematic Rigidbody lets the bomb's trigger fire while it is moved by its transform.
		bomb.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		bomb.gameObject.AddComponent<ParliamentAirplaneBombTrigger>().Airplane = plane;
		plane.Bomb = bomb;

		// The play view the intro camera glides back to; not a camera the game renders with.
		var view = new GameObject("InitialCameraView").AddComponent<Camera>();
		// Disabled, so it never renders; only its pose and size serve as the intro's target.
		view.enabled = false;
		view.orthographic = true;
		view.orthographicSize = 80;
		view.transform.position = new Vector3(0, 150, -200);
		view.transform.eulerAngles = new Vector3(40, 0, 0);

		Camera camera = MainCamera(view.transform.position, view.transform.eulerAngles, true);
		// Starts at the view's pose with size 40, half the view's 80, so the opening shot is
		// closer.
		camera.orthographicSize = 40;
		var intro = camera.gameObject.AddComponent<ParliamentCameraScript>();
		intro.Airplane = plane.gameObject;
		intro.AirplaneBomb = bomb.gameObject;
		intro.InitialCameraTransform = view;
		// The intro waits 2 seconds on the first bomb, then eases back over about 1 second.
		intro.LookAtFirstBombIdleSeconds = 2;
		intro.MoveBackToInitialPostionSmoothTime = 1;
		var move = camera.gameObject.AddComponent<MoveCamera>();
		// The bounds are x -150..150 and z -300..50. They contain every hit point (x -90..90, z
		// -30..30) and the plane's start at z -250.
		move.Bounds = new Boundary { xMin = -150, xMax = 150, zMin = -300, zMax = 50 };
		move.enabled = false;
	}

	// A hit point: its models, sounds, points label and the trigger the bomb and the taps reach.
	static ParliamentHitPoint ParliamentPoint(string name, Vector3 place, ParliamentHitPointsManager.HitPointType type)
	{
		var point = new GameObject(name).AddComponent<ParliamentHitPoint>();
		point.transform.position = place;
		point.Type = type;
		point.gameObject.AddComponent<ParliamentHitPointStatistics>();
		var healthy = new GameObject(name + "Healthy");
		// Passing false keeps local zero, so each child sits at the point itself.
		healthy.transform.SetParent(point.transform, false);
		// The material is named after its point, so each point has its own.
		healthy.AddComponent<Renderer>().sharedMaterial = new Material { name = name };
		point.HealthyPart = healthy;
		var interactive = new GameObject(name + "Interactive");
		interactive.transform.SetParent(point.transform, false);
		interactive.AddComponent<Animator>();
		point.InterActivePart = interactive;
		point.OneTimeAudioSource = new GameObject(name + "Sound").AddComponent<AudioSource>();
		point.OneTimeAudioSource.transform.SetParent(point.transform, false);
		point.InteractiveLoopAudioSource = new GameObject(name + "Loop").AddComponent<AudioSource>();
		point.InteractiveLoopAudioSource.transform.SetParent(point.transform, false);
		Transform pointCanvas = Canvas(name + "Canvas", point.transform);
		// The point's label canvas carries a BillboardScript.
		pointCanvas.gameObject.AddComponent<BillboardScript>();
		point.GainedPointsText = Label(name + "GainedPoints", pointCanvas);

		var trigger = new GameObject(name + "Trigger").AddComponent<ParliamentHitPointTrigger>();
		trigger.transform.SetParent(point.transform, false);
		trigger.Parent = point;
		var box = trigger.gameObject.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// A 10-unit cube centred on the point, spanning y -5..5 around the ground.
		box.size = new Vector3(10, 10, 10);
		return point;
	}
}
