using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AnimationPlayerScript : MonoBehaviour {
	// For effects like: star transition, wind, etc.
	// It's very simple, attach this script to your game object with Animation in Inspector
	public bool IsInfinite;
	public float Interval;
	public float Delay;
	public GameObject ToActivateObjectOnPlay;
	public Animation Anim;
	public string AnimationClip;

	public UnityEvent OnPlay;

	private void Awake () {
		// The object stays hidden until the first Play, but only when this component starts
		// enabled.
		if (enabled && ToActivateObjectOnPlay != null) {
			ToActivateObjectOnPlay.SetActive (false);
		}

		if (Anim == null) {
			Anim = GetComponent<Animation> ();
		}
	}

	// Use this for initialization
	private void OnEnable () {
		// With neither interval nor delay it plays once at once and never repeats.
		if (Interval + Delay > 0) {
			StartCoroutine ("PlayAnimationAfterInterval");
		} else {
			Play ();
		}
	}

	private IEnumerator PlayAnimationAfterInterval () {
		// Sometimes  enable effect(tornado, water, etc) could be with waitforTime
		yield return new WaitForSeconds (Interval + Delay);
		// ovveride Delay, because it must be applied only on the first run
		Delay = 0;
		Play ();
		// With IsInfinite set and Interval zero, it plays again every frame.
		if (IsInfinite) {
			StartCoroutine ("PlayAnimationAfterInterval");
		}
	}

	private void OnDestroy () {
		// This script will be used in dynamicly changed objects (like Tornado)
		StopCoroutine ("PlayAnimationAfterInterval");
	}

	private void Play () {
		if (ToActivateObjectOnPlay != null) {
			ToActivateObjectOnPlay.SetActive (true);
		}
		if (string.IsNullOrEmpty (AnimationClip)) {
			Anim.Play ();
		} else {
			Anim.Play (AnimationClip);
		}
		if (OnPlay != null) {
			OnPlay.Invoke ();
		}
	}
}
