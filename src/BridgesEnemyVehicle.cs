/*
 * Wraps a Vehicle for the enemy side. SetVehicle has to run before Enable, which points the camera
 * at this object. Each tool hit shakes the camera and plays a collision sound scaled by the
 * impulse.
 */
using UnityEngine;

public class BridgesEnemyVehicle : MonoBehaviour {

	public Vehicle Vehicle;
	
	public void SetVehicle (Vehicle V) {
		Vehicle = V;
		Vehicle.OnVehicleToolCollision += OnVehicleToolCollision;
	}
	
	public void Enable (bool WithCompass = true) {
		BridgesCameraScript.Instance.Enemy = transform;
		// Only the crowd-following mode is switched; any other camera mode is left as it is.
		if(BridgesCameraScript.Mode == BridgesCameraMode.FollowingCrowds)
			BridgesCameraScript.Mode = BridgesCameraMode.FollowingEnemy;
		Vehicle.Enable(WithCompass);
	}
	
	void OnVehicleToolCollision (VehicleTool Other, Vector3 Impulse) {
		// For example, an impulse of 20000 gives Power 20, which makes a shake of 1 and a sound
		// volume of 0.15 * 20 / 80 = 0.0375.
		float Power = Impulse.magnitude/1000;
		
		CameraShake.Instance.ShakeCamera(Power / 20, 0.3f);
		
		if(AudioSourcesManager.Instance){
			float Volume = 0.15f;
			AudioSourcesManager.Instance.PlaySound(BridgesSceneManager.Instance.CollisionAudioClip, Volume * Power / 80.0f, 1f);
		}
	}
}
