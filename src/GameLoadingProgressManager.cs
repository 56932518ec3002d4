/*
 * Tracks loading as named, weighted steps held in static state and animates a slider toward their
 * weighted total. Callers register each step with a weight, then report progress or completion.
 * Each report recomputes the real percentage and raises the loading-ended event when every step is
 * complete. Each frame the instance eases the slider toward that percentage and, once the slider
 * reaches 100, raises the visual-ended event a single time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class GameLoadingProgressManagerStep
{
    public float Percent;
    public float Weight;
}

public class GameLoadingProgressManager : MonoBehaviour {
    public delegate void OnLoadingProgressEnd();
    public static OnLoadingProgressEnd OnLoadingProgressEnded;
    public static OnLoadingProgressEnd OnLoadingVisualProgressEnded;
    public static float RealPercentProgress = 0;
    public static Dictionary<string, GameLoadingProgressManagerStep> ProgressSteps
        = new Dictionary<string, GameLoadingProgressManagerStep>();
    private bool CalledVisualProgressEndEvent = false;
    public Slider ProgressSlider;
    public Text ProgressPercentText;
    private float ProgressSpeed = 20;

    private void Awake()
    {
        ProgressSlider.value = 0;
    }
    
    public static void RegisterProgressStep(string key, float _Weight)
    {
        // Registering an existing key replaces its step and resets its progress to zero.
        ProgressSteps[key] = new GameLoadingProgressManagerStep()
        {
            Percent = 0,
            Weight = _Weight
        };
    }

    public static void ProgressStepIsDone(string key)
    {
        ProgressStepUpdate(key, 100);
    }

    public static void ProgressStepUpdate(string key, float currentDonePercent)
    {
        // Progress is added, not set, and capped at 100; an unregistered key throws
        // KeyNotFoundException.
        ProgressSteps[key].Percent += currentDonePercent;

        if (ProgressSteps[key].Percent > 100)
        {
            ProgressSteps[key].Percent = 100;
        }
        DrawProgress();
    }

    static void DrawProgress()
    {
        float TotalWeight = 0;
        float TotalDonePercent = 0;
        foreach (string key in ProgressSteps.Keys)
        {
            GameLoadingProgressManagerStep Step = ProgressSteps[key];

            TotalDonePercent += (Step.Weight * ProgressSteps[key].Percent) / 100;
            TotalWeight += Step.Weight;
        }

        // Weighted average, e.g. weights 1 and 3 at 100% and 0% give 100*1/4 = 25.
        RealPercentProgress = (100 * TotalDonePercent) / TotalWeight;

        if (TotalDonePercent == TotalWeight && TotalDonePercent > 0)
        {
            if (OnLoadingProgressEnded != null)
            {
                OnLoadingProgressEnded();
            }
        }
    }

    public void Update()
    {
        if (RealPercentProgress <= 0)
        {
            RealPercentProgress = 0;
        }
        if (ProgressSlider.value < 100)
        {
            // At 20 percent per second, the bar takes at least five seconds to go from empty to
            // full.
            ProgressSlider.value = Mathf.MoveTowards(ProgressSlider.value,
                RealPercentProgress,
                ProgressSpeed * Time.deltaTime);
            ProgressPercentText.text = Mathf.Round(ProgressSlider.value) + "%";
        }
        else if (OnLoadingVisualProgressEnded != null && !CalledVisualProgressEndEvent)
        {
            CalledVisualProgressEndEvent = true;
            OnLoadingVisualProgressEnded();
        }
    }
}
