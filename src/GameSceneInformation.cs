/*
 * Fills a text label with the dictionary entry named by InfoKey, localized and split into lines by
 * GameManager at a width of 45.
 */
using UnityEngine;


public class GameSceneInformation : MonoBehaviour 
{
	public UnityEngine.UI.Text InformationText;

	public string InfoKey;

	void Awake ()
	{
		InformationText.text = GameManager.Localize(GameManager.SplitIntoLinesIfNeeded(DictionaryManager.Get(InfoKey), 45));
	}
}
