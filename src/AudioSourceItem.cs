/*
 * Wraps an AudioSource with two holds: a pause that remembers the play position, and a temporary
 * mute. Each hold resumes playback only if the other is not also in place, and isBooked treats a
 * playing or held source as in use.
 */
using UnityEngine;

public class AudioSourceItem : MonoBehaviour {

	public bool isTempMuted { get;
		private set; }
	private bool isTempPaused = false;

	public AudioSource Source;
	private float PausedTime;

	public float PlayedVolume;

	public bool isBooked () {
		if (Source.isPlaying) {
			return true;
		}
		if (isTempPaused) {
			return true;
		}
		if (isTempMuted) {
			return true;
		}
		return false;
	}

	public void Pause () {
		Source.Pause ();
		PausedTime = Source.time;
		isTempPaused = true;
	}

	public void Play () {
		if (!isTempMuted && isTempPaused) {
			Source.Play ();
			// Restores the position saved by Pause, so playback resumes rather than restarting.
			Source.time = PausedTime;
		}
		isTempPaused = false;
	}

	public void Restart () {
		Source.time = 0f;
		// Taken as paused at the beginning, so Play starts a stopped or paused source from there.
		PausedTime = 0f;
		isTempPaused = true;
		Play ();
	}

	public void Stop () {
		isTempPaused = false;
		isTempMuted = false;
		Source.Stop ();
	}

	public void MuteTemprorary () {
		isTempMuted = true;
		Source.Pause ();
	}

	public void UnmuteTemprorary () {
		// After Pause then MuteTemprorary, unmuting leaves the source paused until Play is called.
		if (isTempMuted && !isTempPaused) {
			Source.Play ();
		}
		isTempMuted = false;
	}
}
