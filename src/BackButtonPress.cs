/*
 * Turns an Escape key press into one back action. The first visible dialog, checked in the order
 * confirm, info, empty, is dismissed through its own button or Hide, and OnBackPress subscribers
 * run only when none of the three is open.
 */
using UnityEngine;

public class BackButtonPress : MonoBehaviour
{
    void Awake()
    {

    }

    public delegate void BackPress();
    /// <summary>
    /// Static, so handlers from every scene share it and stay subscribed until they are removed.
    /// </summary>
    public static BackPress OnBackPress;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The else-if chain closes at most one dialog per key press.
            if (Dialogs.ConfirmDialog.CloseButton.gameObject.activeInHierarchy)
            {
                Dialogs.ConfirmDialog.CancelButton.onClick.Invoke();
            }
            else if (Dialogs.InfoDialog.CloseButton.gameObject.activeInHierarchy)
            {
                Dialogs.InfoDialog.OKButton.onClick.Invoke();
            }

            else if (Dialogs.EmptyDialog.CloseButton.gameObject.activeInHierarchy)
            {
                Dialogs.EmptyDialog.Hide();
            }
            else
            {
                if (OnBackPress != null)
                {
                    OnBackPress.Invoke();
                }
            }
        }
    }
}
