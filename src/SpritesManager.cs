using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SpritesManager : MonoBehaviour {
	/// <summary>
	/// Cache keyed by name. A later call with the same key returns the first sprite even if a
	/// different texture is passed.
	/// </summary>
	static Dictionary<string, Sprite> SpritesLU = new Dictionary<string, Sprite>();

	internal static Sprite GetSprite(string key, Texture2D tex)
	{
		if (!SpritesLU.ContainsKey(key))
		{
			// cutting the image pixels, was not giving expected results, so bypassing the cutting by setting the width nad height instead
			Sprite sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.zero);
			SpritesLU[key] = sprite;
		}
		return SpritesLU[key];
	}
}
