/*
 * Pools particle systems by name. Awake fills each entity's pool with InitialPool stopped,
 * inactive copies under this object. GetParticles hands out the first inactive copy, or makes a
 * new one when all are in use, and starts a coroutine that deactivates the copy once it is active
 * and has stopped playing, which returns it to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ParticleSystemEntity {
	public string Name;
	public ParticleSystem Particles;
	public int InitialPool = 1;
}

public class ParticleSystemManager : MonoBehaviour {
	public List<ParticleSystemEntity> Entities;

	public static ParticleSystemManager Instance;

	private Dictionary<string, List<ParticleSystem>> ParticlesLU;

	// Use this for initialization
	private void Awake () {
		Instance = this;
		ParticlesLU = new Dictionary<string, List<ParticleSystem>> ();

		foreach (ParticleSystemEntity Entity in Entities) {
			// A repeated Name replaces the earlier list, so the earlier entity's copies are no
			// longer handed out.
			ParticlesLU[Entity.Name] = new List<ParticleSystem> ();
			for (int i = 0; i < Entity.InitialPool; i++) {
				InstantiateEntity (Entity);
			}
		}
	}

	private ParticleSystem InstantiateEntity (ParticleSystemEntity Entity) {
		ParticleSystem ps = Instantiate (Entity.Particles, transform);
		ps.Stop ();
		ps.gameObject.SetActive (false);
		ParticlesLU[Entity.Name].Add (ps);
		ps.name += Random.Range (1, 1000);
		return ps;
	}
	public ParticleSystem GetParticles (string Name) {
		if (ParticlesLU == null) {
			return null;
		}
		if (!ParticlesLU.ContainsKey (Name)) {
			return null;
		}
		// Check for Inactive Particle systems
		foreach (ParticleSystem Item in ParticlesLU[Name]) {
			if (!Item.gameObject.activeSelf) {
				// The copy is returned still inactive; the caller must activate and play it,
				// because TurnOffWhenDone keeps checking each second until the copy is active.
				StartCoroutine (TurnOffWhenDone (Item));
				return Item;
			}
		}
		// Create new Particle system
		foreach (ParticleSystemEntity Entity in Entities) {
			if (Entity.Name == Name) {
				ParticleSystem item = InstantiateEntity (Entity);
				StartCoroutine (TurnOffWhenDone (item));
				return item;
			}
		}
		return null;
	}

	private IEnumerator TurnOffWhenDone (ParticleSystem item) {
		while (true) {
			if (item.gameObject.activeSelf && item.isPlaying == false) {
				item.gameObject.SetActive (false);
				break;
			}

			yield return new WaitForSeconds (1f);
		}
	}

	private void OnDestroy () {
		Instance = null;
	}
}
