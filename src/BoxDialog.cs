/*
 * Extends Dialog with a header and an optional close button. After the dialog shows, it fills the
 * header and message with localized text and, when PlayAudios is set, plays the open sound. Reset
 * clears the header and turns the close button back on, so neither setting carries over to the
 * next use.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxDialog : Dialog
{

    public Text Header;
    protected string HeaderText;
    public GameObject CloseButton;


    protected override void OnAfterShow()
    {
        if (HeaderText != null)
        {
            Header.text = GameManager.Localize(HeaderText);
        }
        if (Text != null)
        {
            // The text is split into lines with a limit of 35 before it is localized.
            Message.text = GameManager.Localize(GameManager.SplitIntoLinesIfNeeded(Text, 35));
        }
        if (PlayAudios)
        {
            PermanentObjects.Instance.AudioClips.PlayDialogsClip(.7f);
        }
        base.OnAfterShow();
    }

    protected override void OnBeforeHide()
    {
        base.OnBeforeHide();
    }

    protected override void OnBeforeShow()
    {
        base.OnBeforeShow();
    }

    protected override void Reset()
    {
        HeaderText = null;
        CloseButton.SetActive(true);
        base.Reset();
    }

    /// <summary>
    /// Plays the close sound, then starts HideAfterWhile with zero delay, the "BounceOutSmall"
    /// animation name and 0.4. The hide itself happens inside that coroutine.
    /// </summary>
    public void AnimateThenHide()
    {
        if (PlayAudios)
        {
            PermanentObjects.Instance.AudioClips.PlayDialogsCloseClip(.7f);
        }
        StartCoroutine(HideAfterWhile(0f, "BounceOutSmall", .4f));

    }

    /// <summary>
    /// Returns this so calls can be chained. The button comes back on the next Reset.
    /// </summary>
    public BoxDialog HideCloseButton()
    {

        if (CloseButton != null)
            CloseButton.SetActive(false);
        return this;
    }
}
