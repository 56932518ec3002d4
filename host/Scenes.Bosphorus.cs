using UnityEngine;

public static partial class Scenes
{
	static void Bosphorous()
	{
	}

	static void BosphorusLayers()
	{
	}

	static void BosphorusPrefabs()
	{
	}

}
