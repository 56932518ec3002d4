/*
 * Drives one item button: its remaining-use count, a draining cooldown fill and a slide animation.
 * SetDefinition stores the item and refreshes the count. The caller runs ShowWatingStatus as a
 * coroutine, and it raises OnWaitingTimeEnded with this button when the wait ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameButtonUI : MonoBehaviour {
    public delegate void OnWaitingTimeEnd(GameButtonUI ButtonUI);
    public OnWaitingTimeEnd OnWaitingTimeEnded;
    public Button Button;
    public Image Icon;
    public Image LoadingImage;    
    public Text RemainingCount;
    public RectTransform Rect;
    public GameItemDefinition Definition;
    private void Awake()
    {
        LoadingImage.fillAmount = 0f;
        LoadingImage.gameObject.SetActive(false);
    }
    protected virtual void UpdateRemainingCountUI()
    {
        // More than 99 left shows an infinity sign; for example, Count 150 and UsedCount 10 leave
        // 140, which is shown as ∞.
        int Remains = Definition.Count - Definition.UsedCount;
        if(Remains > 99)
        {
            RemainingCount.text = "∞";
            return;
        }
        RemainingCount.text = Remains.ToString();
    }
    public virtual void ClickedOnButton()
    {
    }
    internal void SetDefinition(GameItemDefinition definition)
    {
        Definition =definition;
        UpdateRemainingCountUI();
    }
    internal IEnumerator ShowWatingStatus( float FullTime) {
     
            LoadingImage.gameObject.SetActive(true);
            float spentTime = 0;
        // Under added power the whole wait is cut to one second.
        if (GamePlayAddedPower.IsUsingAddedPower)
            FullTime = 1;
        while (spentTime < FullTime)
            {
            // Time advances only while the game is playing, and paused frames just yield.
            if (GameSceneManager.GameIsPlaying)
            {
                LoadingImage.fillAmount = 1f - spentTime / FullTime;
                spentTime += Time.deltaTime;
                // If added power turns on during a longer wait, FullTime becomes the time already
                // spent, so the loop ends at the next check.
                if (GamePlayAddedPower.IsUsingAddedPower && FullTime != 1)
                    FullTime = spentTime;
            }
                yield return null;
            }
            LoadingImage.fillAmount = 0f;
            LoadingImage.gameObject.SetActive(false);
            if (OnWaitingTimeEnded != null)
                OnWaitingTimeEnded(this);
        
    }
    public void Remove()
    {
        this.gameObject.SetActive(false);
    }

    internal void AnimateButtonShift(float Amount, string Direction)
    {
        StartCoroutine(  AnimateButtonShiftCoroutine(Amount, Direction));
    }
    IEnumerator AnimateButtonShiftCoroutine(float Amount, string Direction)
    {
        float Shifted = 0;
        while (true)
        {
            // Each frame covers twice Amount per second, so a shift takes about half a second.
            float toShift = 2*Amount * Time.deltaTime;
            // The last step is trimmed to land exactly on Amount; for example, Amount 100, Shifted
            // 95 and a step of 8 give remains of -3, so the step becomes 5.
            float remains = Amount - (Shifted + toShift);
            if (remains < 0)
                toShift = toShift + remains;

            // Any other direction moves nothing, but the shift is still counted and the loop
            // finishes.
            if (Direction == "+x")
            {
                Rect.anchoredPosition = new Vector2(Rect.anchoredPosition.x + toShift, Rect.anchoredPosition.y);
            }
            else if (Direction == "+y")
            {
                Rect.anchoredPosition = new Vector2(Rect.anchoredPosition.x , Rect.anchoredPosition.y+toShift);

            }
            Shifted += toShift;
            if (Shifted >= Amount)
                break;
            yield return null;
        }
    }
}
