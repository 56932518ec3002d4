/*
 * Forwards each Unity OnGUI call to the Reporter component on this object.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
    Reporter reporter;
    // Use this for initialization
    void Awake()
    {
        reporter = gameObject.GetComponent<Reporter>();
    }

    void OnGUI()
    {
        reporter.OnGUIDraw();
    }
}
