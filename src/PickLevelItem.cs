/*
 * Sets up a chapter button: it lights stars from a stored count, forwards pointer clicks on Button
 * to OnClick through an EventTrigger added at runtime, and fills the title, chapter and time texts
 * from dictionary keys.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PickLevelItem : MonoBehaviour {

	public string StarsCountKey;
	public string ChapterTitleKey;
	public int ChapterNumber;

	public Button Button;
	public Text ChapterTitleText;
	public Text ChapterIndexText;
	public Text ChapterTimeText;
	public UnityEvent OnClick;

	// Start stars
	public GameObject Star1;
	public GameObject Star2;
	public GameObject Star3;
	public GameObject Star4;
	// End of start stars

	private void Awake () {
		// Stars are set only when a key is given and Star1 is assigned; a count of k lights stars
		// 1 to k, so 2 lights Star1 and Star2, and 5 lights all four.
		if (!string.IsNullOrEmpty (StarsCountKey) && Star1) {
			int StarsCount = UnityModules.DB.IntStorageItem.Get (StarsCountKey);
			if (StarsCount >= 4) {
				Star4.SetActive (true);
			} else {
				Star4.SetActive (false);
			}
			if (StarsCount >= 3) {
				Star3.SetActive (true);
			} else {
				Star3.SetActive (false);
			}
			if (StarsCount >= 2) {
				Star2.SetActive (true);
			} else {
				Star2.SetActive (false);
			}
			if (StarsCount >= 1) {
				Star1.SetActive (true);
			} else {
				Star1.SetActive (false);
			}
		}

		// add OnClick event
		EventTrigger trigger = Button.gameObject.AddComponent<EventTrigger> ();
		EventTrigger.Entry entry = new EventTrigger.Entry ();
		entry.eventID = EventTriggerType.PointerClick;
		entry.callback.AddListener ((eventData) => {
			if (this.OnClick != null) {
				this.OnClick.Invoke ();
			}
		});
		trigger.triggers.Add (entry);

		// Translate and set texts
		ChapterTitleText.text = GameManager.Localize (DictionaryManager.Get (ChapterTitleKey));
		// The dictionary's chapter word followed by a space and the number, so chapter 3 shows
		// that word then 3.
		ChapterIndexText.text = GameManager.Localize (DictionaryManager.Get ("chapter") + " " + ChapterNumber);
		ChapterTimeText.text = GameManager.Localize (DictionaryManager.Get (ChapterTitleKey + "_time"));
	}
}
