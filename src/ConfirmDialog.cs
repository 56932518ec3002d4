/*
 * A yes/no dialog that callers set up by chaining SetText, SetHeader, the button-text setters and
 * the OnAccepted, OnCanceled and OnClosed handlers, and then call Show. Just before it shows, each
 * button label is filled from its custom text or, when that is null, from the dictionary's ok or
 * cancel entry. When the dialog hides, Reset clears the handlers and custom labels, so each chain
 * of settings applies to one showing only.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmDialog : BoxDialog
{
    protected OnDialogAction OnAccept;
    protected OnDialogAction OnCancel;

    public ConfirmDialog()
    {

    }

    public ConfirmDialog SetText(string _Text)
    {
        this._SetText(_Text);
        return this;
    }

    public ConfirmDialog SetHeader(string _Text)
    {
        HeaderText = _Text;
        return this;
    }

    protected override void OnBeforeShow()
    {
        // A null custom text falls back to the dictionary entry. Either way the chosen string is
        // passed through Localize.
        if(OKButtonText != null)
            OKButton.GetComponentInChildren<Text>().text = GameManager.Localize(OKButtonText);
        else
            OKButton.GetComponentInChildren<Text>().text = GameManager.Localize(DictionaryManager.Get("ok"));
        if(CancelButtonText != null)
            CancelButton.GetComponentInChildren<Text>().text = GameManager.Localize(CancelButtonText);
        else
            CancelButton.GetComponentInChildren<Text>().text = GameManager.Localize(DictionaryManager.Get("cancel"));

        base.OnBeforeShow();
    }

    /// <summary>
    /// Clears this class's handlers and labels first, then lets the base reset clear the text, the
    /// close handlers and any borrowed children.
    /// </summary>
    protected override void Reset()
    {
        OnAccept = null;
        OnCancel = null;
        CancelButtonText = null;
        OKButtonText = null;
        base.Reset();
    }

    public ConfirmDialog OnClosed(OnDialogAction func)
    {
        OnClose += func;
        return this;
    }

    public ConfirmDialog OnCanceled(OnDialogAction func)
    {
        // Handlers are added with +=, so chaining the same call twice makes that handler run
        // twice.
        OnCancel += func;
        return this;
    }

    public ConfirmDialog OnAccepted(OnDialogAction func)
    {
        OnAccept += func;
        return this;
    }

    /// <summary>
    /// Only invokes the accept handlers and does not hide the dialog, so hiding stays with the
    /// caller.
    /// </summary>
    public void Accept()
    {
        if (OnAccept != null)
            OnAccept();
    }

    public void Cancel()
    {
        if (OnCancel != null)
            OnCancel();
    }

    public Button OKButton;
    string OKButtonText;
    string CancelButtonText;
    public Button CancelButton;

    public ConfirmDialog SetOKButtonText(string _Text)
    {
        OKButtonText = _Text;
        return this;
    }

    public ConfirmDialog SetCancelButtonText(string _Text)
    {
        CancelButtonText = _Text;
        return this;
    }
}
