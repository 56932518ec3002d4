using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityModules.DB;
using UnityModules.Services;
using UnityEngine.UI;
public class SplashSceneManager : MonoBehaviour {
    public AudioClip BackgroundMusic;
    public Text CopyRights;
    public Text LoadingStatus;
    private void Start()
    {
        GameManager.Instance.SetBackgroundAudioSourceItem (AudioSourcesManager.Instance.PlayMusic(BackgroundMusic,0.2f,true));
        CopyRights.text = GameManager.Localize(DictionaryManager.Get("copy"));
        LoadingStatus.text = GameManager.Localize(DictionaryManager.Get("loading"));
    }
    /// <summary>
    /// Shows a test tutorial pointing at the loading label after one second and hides it four
    /// seconds later.
    /// </summary>
    IEnumerator ShowTestTutorial()
    {
        yield return new WaitForSeconds(1f);
        UITutorial.Instance.ShowTutorial(LoadingStatus.GetComponent<RectTransform>(), "test", UITutorial.UITutorialTextPosition.Above,UITutorial.PointerAnimation.Click);
        yield return new WaitForSeconds(4f);
        UITutorial.Instance.HideTutorial();
    }
}
