/*
 * A single-button information dialog configured through chained setters that return the dialog
 * itself, so calls like SetText(...).SetHeader(...).Show() can be strung together.
 */
using UnityEngine;
using UnityEngine.UI;
public class InfoDialog : BoxDialog
{

    private string ButtonText;

    public Button OKButton;

    public InfoDialog SetText(string _Text)
    {
        _SetText(_Text);
        return this;
    }

    public InfoDialog SetHeader(string _Text)
    {
        HeaderText = _Text;
        return this;
    }

    protected override void OnBeforeShow()
    {
        // Falls back to the localized dictionary entry for "ok" when no button text was set; Reset
        // puts the custom text back to null.
        if (ButtonText != null)
        {
            OKButton.GetComponentInChildren<Text>().text = GameManager.Localize(ButtonText);
        }
        else {
            OKButton.GetComponentInChildren<Text>().text = GameManager.Localize(DictionaryManager.Get("ok"));
        }
        base.OnBeforeShow();
    }

    protected override void Reset()
    {
        ButtonText = null;
        base.Reset();
    }

    public InfoDialog OnClosed(OnDialogAction func)
    {
        // Handlers are added with +=, so repeated calls accumulate.
        OnClose += func;
        return this;
    }

    public InfoDialog SetButtonText(string _Text)
    {
        ButtonText = _Text;
        return this;
    }
}
