/*
 * Drives the continue screen between levels. The rewarded-ad option appears only if an ad is ready
 * when the screen is enabled, and both paths load the static NextScene behind the loading overlay.
 * A completed ad adds 100 added power before loading, and OnDisable drops that handler and hides
 * the overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ContinueUI : MonoBehaviour
{
    public GameObject RewardedAdWrapper;
    /// <summary>
    /// Static and read by GoToNextLevel, so it must be set before either button is used.
    /// </summary>
    public static string NextScene;

    public Text RewaredContinueText;
    public Text ContinueText;

    private void Awake()
    {
        // Both texts are localized and wrapped at 30 per line once, in Awake, so a language change
        // while the object exists isn't picked up.
        ContinueText.text = GameManager.SplitIntoLinesIfNeeded(GameManager.Localize(DictionaryManager.Get("continue_next_level")), 30);
        RewaredContinueText.text = GameManager.SplitIntoLinesIfNeeded(GameManager.Localize(DictionaryManager.Get("continue_next_level_rewarded")), 30);
    }

    public static bool IsRewardedAdReady()
    {
        return AdsManager.IsRewardedAdReady();
    }

    void OnEnable()
    {
        // Checked on every enable, so an ad that became ready while the screen was hidden is
        // offered next time.
        if (IsRewardedAdReady())
        {
            RewardedAdWrapper.SetActive(true);
        }
        else
        {
            RewardedAdWrapper.SetActive(false);
        }
    }

    void OnDisable()
    {
        AdsManager.OnRewardedVideoSuccess -= OnRewardedVideoSuccess;

        if (PermanentObjects.Instance != null)
        {
            PermanentObjects.Instance.Loading.SetActive(false);
        }
    }

    public void ContinueWithVideo()
    {
        if (IsRewardedAdReady())
        {
            // Removing before adding keeps one handler after a skipped ad, so OnDisable removes it.
            AdsManager.OnRewardedVideoSuccess -= OnRewardedVideoSuccess;
            AdsManager.OnRewardedVideoSuccess += OnRewardedVideoSuccess;
            AdsManager.ShowRewardedAd();
        }
    }

    void OnRewardedVideoSuccess()
    {
        AdsManager.OnRewardedVideoSuccess -= OnRewardedVideoSuccess;

        FailedCoupStoreManager.IncreaseAddedPower(100);

        GoToNextLevel();
    }

    public void GoToNextLevel()
    {
        // Needs PermanentObjects.Instance, which is not null-checked here as it is in OnDisable.
        PermanentObjects.Instance.Loading.SetActive(true);
        SceneLoader.Instance.LoadScene(NextScene);
    }
}
