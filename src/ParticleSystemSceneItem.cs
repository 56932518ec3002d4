/*
 * At Start, takes the named pooled particle system, places it 4 units above this object and plays
 * it.
 */
using UnityEngine;

public class ParticleSystemSceneItem : MonoBehaviour {
	public string Name;
	public ParticleSystem Particles;

	// Use this for initialization
	private void Start () {
		Particles = ParticleSystemManager.Instance.GetParticles (Name);
		Particles.transform.position = transform.position + new Vector3 (0, 4f, 0);
		Particles.gameObject.SetActive (true);
		Particles.Play ();
	}
}
