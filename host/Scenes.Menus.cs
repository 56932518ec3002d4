using UnityEngine;

public static partial class Scenes
{
	static void Settings()
	{
	}

	static void PickLevel()
	{
	}

}
