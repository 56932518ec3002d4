/*
 * Resets world rotation every frame, keeping this object's text upright.
 */
using UnityEngine;

public class CompassUITextRotationFixed : MonoBehaviour
{
    void Update()
    {
        transform.eulerAngles = new Vector3(0, 0, 0);
    }
}
