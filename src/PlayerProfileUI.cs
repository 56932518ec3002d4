/*
 * Shows the player's name, avatar and point balance. It registers itself as Instance in Awake, so
 * Player can refresh it after loading or login. The balance comes from
 * FailedCoupStoreManager.Points' inventory and is skipped while that is null. AnimatePointsChange
 * reads the number currently shown and counts the label up to the new balance with a sound on each
 * step; a drop in points is not animated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerProfileUI : MonoBehaviour
{
    public Image Avatar;
    public Text PlayerName;
    public Text Points;
    public static PlayerProfileUI Instance;

	void Awake ()
    {
        Instance = this;

        Refresh();
    }
    public void SetPlayerName()
    {
    }
    public void RefreshPlayerName()
    {
        PlayerName.text = GameManager.Localize(Player.DisplayName);
    }
    public void RefreshPoints()
    {
        if (FailedCoupStoreManager.Points != null)
        {
            Points.text = FailedCoupStoreManager.Points.Inventory.GetBalance().ToString();
        }
    }
    public void AnimatePointsChange()
    {
        if(FailedCoupStoreManager.Points == null)
        {
            return;
        }
        // The label must hold a plain integer here, or int.Parse throws.
        int OldPoints = int.Parse(Points.text);
        int NewPoints = FailedCoupStoreManager.Points.Inventory.GetBalance();
        StartCoroutine(PlayPointChangeAudio(OldPoints, NewPoints, 0.15f));
    }
    IEnumerator PlayPointChangeAudio(float From,float To, float StartDelay)
    {
        // Only a rise is animated; an equal or lower balance leaves the label untouched. For 100
        // to 150, Steps is 50, capped to 30, and each step adds 1.67. The loop shows 29 values
        // (100, 102, 103, ...) and then 150.
        float Difference = To - From;
        if (Difference > 0)
        {
            int Steps = (int)Mathf.Abs(Difference);
            if (Steps > 30)
            {
                Steps = 30;
            }
            float StepAmount = Difference / Steps;
            int PlayedSteps = 0;
            float Delay = StartDelay;
            while (PlayedSteps < Steps - 1)
            {
                PermanentObjects.Instance.AudioClips.PlayPointChangeClip();
                Points.text = Mathf.Round(From + (StepAmount * PlayedSteps)).ToString();
                PlayedSteps++;
                yield return new WaitForSeconds(Delay);
                // The wait shrinks by 0.01 each step until it nears a third of the start delay, so
                // long counts speed up.
                if (Delay > StartDelay / 3)
                {
                    Delay -= 0.01f;
                }
            }
            Points.text = To.ToString();
        }
    }

    internal void RefreshAvatar()
    {
        // With no avatar URL, whatever image is already set stays in place.
        if (!string.IsNullOrEmpty(Player.Avatar))
        {
            GameManager.Instance.FillImageSpriteFromURL(Avatar, Player.Avatar);
        }
    }

    public void Refresh()
    {
        RefreshPlayerName();
        RefreshAvatar();
        RefreshPoints();
    }
}
