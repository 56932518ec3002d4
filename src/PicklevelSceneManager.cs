/*
 * While this scene exists, shows the persistent loading object before any scene other than main or
 * market loads, and hides it when this scene is destroyed.
 */
using UnityEngine;

public class PicklevelSceneManager : BaseSceneManager {
	private void Awake () {
		if (SceneLoader.Instance) {
			SceneLoader.Instance.OnBeforeSceneLoad += ShowLoadingIfNeeded;
		}
	}

	private void OnDestroy () {
		if (SceneLoader.Instance) {
			// Unsubscribing stops the loader from calling into this destroyed object.
			SceneLoader.Instance.OnBeforeSceneLoad -= ShowLoadingIfNeeded;
		}
		if (PermanentObjects.Instance) {
			PermanentObjects.Instance.Loading.SetActive (false);
		}
	}

	private void ShowLoadingIfNeeded (string Name) {
		if (PermanentObjects.Instance &&
			Name != "main" &&
			Name != "market") {
			PermanentObjects.Instance.Loading.SetActive (true);
		}
	}
}
