/*
 * Holds serializable x and z limits; the defaults describe a 200-unit square centred on the
 * origin.
 */
using UnityEngine;

[System.Serializable]
public class Boundary
{
	public float xMin = -100f;
    public float xMax = 100f;
    public float zMin = -100f;
    public float zMax = 100f;
}
