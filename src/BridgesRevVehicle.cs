/*
 * Wraps the player's vehicle. SetVehicle hooks the Vehicle's collision and destruction events.
 * Enable starts a coroutine that, every few seconds, shows the definition's AddedPowerEachWhile
 * points and adds them to the store's added power. Each run starts the next one and stores its
 * handle, so destruction can stop the chain. Collisions with other vehicles shake the camera and
 * play a scaled sound, and any physical contact spawns shrapnel particles.
 */
using UnityEngine;
using System.Collections;

public class BridgesRevVehicle : MonoBehaviour {

	Rigidbody RB;
	
	public Vehicle Vehicle;
	Coroutine AddedPowerCoroutine;
	/// <summary>
	/// This is passed to the coroutine as whole seconds, and each award comes this long after the
	/// previous one.
	/// </summary>
	int GainPointsInterval = 3; // in seconds
	
	public void SetVehicle (Vehicle V) {
        Vehicle = V;
		Vehicle.OnVehicleCollision += OnVehicleCollision;
		Vehicle.Health.OnItemDestroyed += OnVehicleDestroyed;
	}

	void OnVehicleDestroyed () {
		BridgesSceneManager.Instance.HurtEffect.Play ();
		// Stopping the stored handle ends the chain, because the next run is only started from
		// inside the current one.
		if(AddedPowerCoroutine != null){
			StopCoroutine(AddedPowerCoroutine);
			AddedPowerCoroutine = null; 
		}
	}
	
	void OnVehicleCollision (Vehicle Other, Vector3 Impulse) {
		float Power = Impulse.magnitude/1000;

		// The shake is Power / 16, so an impulse of 16000 gives Power 16 and a shake of 1.
		CameraShake.Instance.ShakeCamera(Power / 16, 0.2f);
		
		
		if(AudioSourcesManager.Instance){
			float Volume = 0.2f;
			AudioSourcesManager.Instance.PlaySound(BridgesSceneManager.Instance.CollisionAudioClip, Volume * Power / 80.0f, 1f);
		}
	}
	
	void OnCollisionEnter (Collision col) {
		// Only the first contact point is used, and the particles are placed 5 units above it.
		Vector3 pos = col.contacts [0].point;
		ParticleSystem p = ParticleSystemManager.Instance.GetParticles("Shrapnel");
		p.transform.position = pos + new Vector3(0f, 5f, 0f);
		p.gameObject.SetActive(true);
		p.Play();
	}
	
	public void Enable (bool WithCompass = true) {
		Vehicle.Enable(WithCompass);
		
		if(Vehicle.GainedPointsText != null){
			Vehicle.GainedPointsText.gameObject.SetActive(false);
		}

		AddedPowerCoroutine = StartCoroutine(GiveAddedPointsEachWhile(GainPointsInterval));
	}

	IEnumerator GiveAddedPointsEachWhile(int Interval){
		yield return new WaitForSeconds(Interval);
		int toAddPoints = Vehicle.Definition.AddedPowerEachWhile;
		if(Vehicle.GainedPointsText != null){
			Vehicle.GainedPointsText.text = toAddPoints.ToString();
			Vehicle.GainedPointsText.gameObject.SetActive(true);

			Vehicle.GainedPointsText.GetComponent<Animation>().Play();
		}
		// The points count only when the store's AddedPower exists, but the text above is shown
		// either way.
		if(FailedCoupStoreManager.AddedPower != null){
			FailedCoupStoreManager.IncreaseAddedPower(toAddPoints);
		}
		
		
		// The next run is started as a new coroutine and its handle is stored, so
		// OnVehicleDestroyed stops whichever run is currently waiting.
		AddedPowerCoroutine = StartCoroutine(GiveAddedPointsEachWhile(GainPointsInterval));
	}
}
