using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This class is help me for changing material while Using AddPower
[System.Serializable]
public class ParliamentAddedPowerMaterial {
	public Material Material;
	[System.NonSerialized] public Color OriginalColor;
	[System.NonSerialized] public bool OriginalColorWithEmission;
	[System.NonSerialized] public Texture OriginalEmissionMap;
}

// This class manage changing emissive property of parliament material
public class ParliamentAddedPower : MonoBehaviour {

	public List<ParliamentAddedPowerMaterial> MaterialItems;
	public Color Color1;
	public Color Color2;

	private bool IsEnabled;

	private int EmissionMapPropertyID;
	private int EmissionColorPropertyID;

	/// <summary>
	/// Subscribes to static events, so OnDestroy must unsubscribe or the handlers outlive this
	/// object.
	/// </summary>
	private void Awake () {
		// Add listeners
		GamePlayAddedPower.OnAddedPowerEnabled += OnAddedPowerEnabled;
		GamePlayAddedPower.OnAddedPowerDisabled += OnAddedPowerDisabled;
		// Prepare shader IDs
		EmissionMapPropertyID = Shader.PropertyToID ("_EmissionMap");
		EmissionColorPropertyID = Shader.PropertyToID ("_EmissionColor");

		// Save the original properties of the material
		foreach (ParliamentAddedPowerMaterial Item in this.MaterialItems) {
			// Original emission values are captured once here and restored on disable and on
			// destroy.
			Item.OriginalColor = Item.Material.GetColor (EmissionColorPropertyID);
			Item.OriginalEmissionMap = Item.Material.GetTexture (EmissionMapPropertyID);
			Item.OriginalColorWithEmission = Item.Material.IsKeywordEnabled ("_EMISSION");
		}
	}

	private void OnAddedPowerEnabled () {
		// Set variable -> for starting loop
		IsEnabled = true;

		// Start loop
		StartCoroutine (AnimateColorChange ());
	}

	private IEnumerator AnimateColorChange () {
		// Prepare material
		foreach (ParliamentAddedPowerMaterial Item in this.MaterialItems) {
			Item.Material.EnableKeyword ("_EMISSION");
			// The emission map is cleared so the flat pulsing colour shows alone.
			Item.Material.SetTexture (EmissionMapPropertyID, null);
		}
		// Loop while GamePlayAddedPower.IsUsingAddedPower
		while (GamePlayAddedPower.IsUsingAddedPower) {
			foreach (ParliamentAddedPowerMaterial Item in MaterialItems) {
				// PingPong over one second swings from Color1 to Color2 and back every two
				// seconds.
				Item.Material.SetColor (EmissionColorPropertyID, Color.Lerp (this.Color1, this.Color2, Mathf.PingPong (Time.time, 1)));
			}
			yield return null;
		}
	}

	private void OnAddedPowerDisabled () {
		// Set variable -> To stop Animate Change color
		IsEnabled = false;

		// Return original material properties
		foreach (ParliamentAddedPowerMaterial Item in this.MaterialItems) {
			Item.Material.SetColor (EmissionColorPropertyID, Item.OriginalColor);
			if (Item.OriginalColorWithEmission) {
				Item.Material.EnableKeyword ("_EMISSION");
			} else {
				Item.Material.DisableKeyword ("_EMISSION");
			}
			Item.Material.SetTexture (EmissionMapPropertyID, Item.OriginalEmissionMap);
		}
	}

	private void OnDestroy () {
		// Remvoe listeners
		GamePlayAddedPower.OnAddedPowerDisabled -= OnAddedPowerDisabled;
		GamePlayAddedPower.OnAddedPowerEnabled -= OnAddedPowerEnabled;

		// Return back original material properties
		OnAddedPowerDisabled ();
	}
}
