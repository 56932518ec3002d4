/*
 * Fills the end-of-level screen from a completion percentage. It shows win or lose against
 * GeneralSettings.WinThreshold, awards stars and points by band, and opens a continue dialog on
 * request.
 */
using UnityEngine;
public class GameFinishUI : MonoBehaviour {
    public ContinueUI Continue;
    public GameObject Lose;
    public GameObject Win;
    public GameObject WinningParticles;
    // Use this for initialization
    protected void FinishUIAwake () {
        WinningParticles.SetActive(false);
    }
    internal void FinisUIEnabled(float Percentage)
    {
        if ( Percentage < GeneralSettings.WinThreshold)
        {
            Lose.SetActive(true);
            Win.SetActive (false);
            WinningParticles.SetActive(false);
        }
        else
        {
            Lose.SetActive(false);
            Win.SetActive(true);
            WinningParticles.SetActive(true);
        }

        int NewStarsCount = 0;
        int AddedPoints = 0;

        // Exactly 100 gives 4 stars and 200 points. From 75 up gives 3 and 150, from 50 up gives 2
        // and 100, and from 35 up gives 1 and 50. Below 35 gives nothing, so 80 gives 3 stars.
        if(Percentage == 100)
        {
            NewStarsCount = 4;
            AddedPoints = 200;
        }
        else
         if (Percentage >= 75f)
        {
            NewStarsCount = 3;
            AddedPoints = 150;
        }
        else
        if (Percentage >= 50f)
        {
            NewStarsCount = 2;
            AddedPoints = 100;
        }
        else if (Percentage >= 35f)
        {
            NewStarsCount = 1;
            AddedPoints = 50;
        }
        // Stars are saved only when they beat the stored count, so a worse replay never lowers
        // them.
        if(NewStarsCount>GameSceneManager.CurrentLevelStars && GameSceneManager.LevelStars != null)
        {
            GameSceneManager.LevelStars.Set(NewStarsCount).Save();
        }
        if(AddedPoints > 0)
        {
            // The same amount is added to both the points and added-power inventories.
            FailedCoupStoreManager.Points.Inventory.Increase(AddedPoints);
            FailedCoupStoreManager.AddedPower.Inventory.Increase(AddedPoints);
        }
    }
    internal void FinisUIDisabled()
    {
        if(WinningParticles != null)
            WinningParticles.SetActive(false);
    }
    public void ShowContinue()
    {
        Dialogs.EmptyDialog.AddChild(Continue.gameObject).Show();
    }
}
