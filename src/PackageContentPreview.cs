/*
 * Holds the Text, set in the Inspector, that shows a package's amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackageContentPreview : MonoBehaviour {
	public Text AmountText;
}
