/*
 * Keeps this component's object alive across scene loads.
 */
using UnityEngine;

public class KeepAlive : MonoBehaviour {
    private void Awake()
    {
        DontDestroyOnLoad(this);
    }
}
