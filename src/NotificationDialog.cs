/*
 * Shows a timed notification built through chained setters: before showing it wraps and localizes
 * its text, and after showing it plays a sound and schedules its own slide-out hide.
 */
using UnityEngine;
using UnityEngine.UI;


public class NotificationDialog : Dialog
{
    public float Duration = 5;
    public NotificationDialog() : base()
    {
    }

    public NotificationDialog SetText(string _Text)
    {
        _SetText(_Text);
        return this;
    }

    public NotificationDialog SetDuration(float _Duration)
    {
        Duration = _Duration;
        return this;
    }

    protected override void OnAfterShow()
    {
        // The wait is Duration minus the 1.5-second slide, so the default 5 waits 3.5 seconds
        // before sliding out.
        StartCoroutine(HideAfterWhile(Duration - 1.5f, "SlideDownOut", 1.5f));
        PermanentObjects.Instance.AudioClips.PlayNotificationClip(0.7f);
        base.OnAfterShow();
    }
	
    protected override void OnBeforeShow()
    {
        if (Text != null)
        {
            // Only runs when Text is set; otherwise Message keeps its current text.
            Message.text = GameManager.Localize(GameManager.SplitIntoLinesIfNeeded(Text, 55));
        }
        base.OnBeforeShow();
    }


    public NotificationDialog OnClosed(OnDialogAction func)
    {
        // Uses += so repeated calls add handlers instead of replacing them.
        this.OnClose += func;
        return this;
    }
}
