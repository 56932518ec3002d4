/*
 * A notification dialog for breaking news that plays its own sound when shown and lets callers
 * chain click handlers. Reset clears those handlers so they do not carry over to the next use.
 */
using UnityEngine;

public class BreakingNewsNotification : NotificationDialog
{

    protected OnDialogAction OnClick;
    protected override void OnAfterShow()
    {
        PermanentObjects.Instance.AudioClips.PlayBreakingNewsClip(.7f);
        base.OnAfterShow();
    }

    protected override void Reset()
    {
        OnClick = null;
        base.Reset();
    }

    public BreakingNewsNotification OnClicked(OnDialogAction func)
    {
        // Handlers accumulate, so each call adds one more until the next Reset.
        OnClick += func;
        return this;
    }

    public void Click()
    {
        if (OnClick != null)
        {
            OnClick.Invoke();
        }
    }
}
