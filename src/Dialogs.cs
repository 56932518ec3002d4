/*
 * Base behaviour shared by the dialogs, a scene-wide registry of the dialog instances, and a
 * dialog that hosts an arbitrary UI object. Show runs its steps in a fixed order: OnBeforeShow,
 * activation, the optional animation, then OnAfterShow. Hide does the same with OnBeforeHide,
 * deactivation, then OnAfterHide, which fires the close handlers and then Reset. Reset undoes
 * per-use state, including returning borrowed children to their former parents. Dialogs exposes
 * the instances through static properties that return null until its Awake has run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public abstract class Dialog : MonoBehaviour
{
    public delegate void OnDialogAction();

    public Animation Anim;
    public GameObject Children;

    protected OnDialogAction OnClose;

    protected string Text;
    public Text Message;

    /// <summary>
    /// Maps each object borrowed by AddChildToDialog to the parent it had before, so ResetChildren
    /// can return it there.
    /// </summary>
    Dictionary<Transform, Transform> ChildrenToParentsLU = new Dictionary<Transform, Transform>();

    protected bool PlayAudios = true;

    protected Dialog()
    {
    }

    protected void _SetText(string _Text)
    {
        Text = _Text;
    }


    public void Show()
    {
        OnBeforeShow();
        gameObject.SetActive(true);
        if(Anim != null)
            Anim.Play();

        OnAfterShow();
    }

    public void Hide()
    {
        OnBeforeHide();

        gameObject.SetActive(false);

        OnAfterHide();
    }

    /// <summary>
    /// Meant to run as a coroutine. It waits delay seconds, plays the named animation if Anim is
    /// set, waits AnimationDuration, then hides. With no Anim the second wait still happens.
    /// </summary>
    protected IEnumerator HideAfterWhile(float delay, string AnimationName, float AnimationDuration)
    {
        yield return new WaitForSeconds(delay);
        if (Anim != null)
            Anim.Play(AnimationName);

        yield return new WaitForSeconds(AnimationDuration);

        Hide();
    }

    /// <summary>
    /// Borrows an existing object by recording its parent and moving it under Children. A
    /// RectTransform is stretched to fill the container, with zero offsets and unit scale.
    /// </summary>
    protected void AddChildToDialog(GameObject c)
    {
        // Indexer assignment overwrites any earlier entry for the same object instead of throwing.
        ChildrenToParentsLU[c.transform] = c.transform.parent;
        c.transform.SetParent(Children.transform);

        RectTransform r = c.GetComponent<RectTransform>();
        if(r != null)
        {
            r.anchoredPosition = Vector2.zero;
            r.offsetMin = new Vector2(0, 0);
            r.offsetMax = new Vector2(0, 0);
            r.localScale = new Vector3(1f, 1f,1f);
        }
        Children.SetActive(true);
        c.SetActive(true);
    }

    protected void ResetChildren()
    {
        if(Children == null)
        {
            return;
        }

        // Only children re-parented by AddChildToDialog have a recorded parent; any other child is
        // detached to the scene root.
        // A copy of the list, as re-parenting while enumerating the transform skips children.
        foreach (Transform t in Children.transform.Cast<Transform>().ToList())
        {
            t.gameObject.SetActive(false);
            if (ChildrenToParentsLU.ContainsKey(t) && ChildrenToParentsLU[t] != null)
            {
                t.SetParent(ChildrenToParentsLU[t]);
            }
            else
            {
                t.SetParent(null);
            }
        }
        ChildrenToParentsLU.Clear();
        Children.SetActive(false);
    }

    protected virtual void OnAfterShow()
    {
    }

    /// <summary>
    /// Close handlers run before Reset, so they still see the dialog's text and state; Reset then
    /// clears them.
    /// </summary>
    protected virtual void OnAfterHide()
    {
        if (OnClose != null) OnClose();
        Reset();
    }

    protected virtual void OnBeforeShow()
    {
    }

    protected virtual void OnBeforeHide()
    {
    }

    protected virtual void Reset()
    {
        Text = null;
        OnClose = null;
        PlayAudios = true;

        // Sets the animated panel's anchored position back to zero, undoing any offset a played
        // animation left.
        if(Anim != null)
            Anim.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        ResetChildren();
    }

    /// <summary>
    /// Only sets the flag, and Reset sets it back to true. What is silenced depends on the code
    /// that reads PlayAudios.
    /// </summary>
    public Dialog Mute()
    {
        PlayAudios = false;
        return this;
    }
}

public class Dialogs : MonoBehaviour
{
    public static Dialogs Instance;
    public InfoDialog _InfoDialog;
    public ConfirmDialog _ConfirmDialog;
    public EmptyDialog _EmptyDialog;
    public NotificationDialog _Notification;
    public BreakingNewsNotification _BreakingNewsNotification;

    /// <summary>
    /// Each static accessor returns null until a Dialogs has run Awake, so chained calls on it need
    /// the registry present in the scene.
    /// </summary>
    public static InfoDialog InfoDialog
    {
        get
        {
            if (Instance == null) return null;
            return Instance._InfoDialog;
        }
    }

    public static ConfirmDialog ConfirmDialog
    {
        get
        {
            if (Instance == null) return null;
            return Instance._ConfirmDialog;
        }
    }
    public static EmptyDialog EmptyDialog
    {
        get
        {
            if (Instance == null) return null;
            return Instance._EmptyDialog;
        }
    }

    public static NotificationDialog Notification
    {
        get
        {
            if (Instance == null) return null;
            return Instance._Notification;
        }
    }

    public static BreakingNewsNotification BreakingNewsNotification
    {
        get
        {
            if (Instance == null) return null;
            return Instance._BreakingNewsNotification;
        }
    }

    void Awake()
    {
        // The most recently woken Dialogs replaces any earlier instance.
        Instance = this;
    }
}

public class EmptyDialog : BoxDialog
{
    public EmptyDialog OnClosed(OnDialogAction func)
    {
        OnClose += func;
        return this;
    }

    public EmptyDialog AddChild(GameObject c)
    {
        // Previously hosted children are returned first, so an EmptyDialog hosts one borrowed
        // object at a time.
        ResetChildren();
        this.AddChildToDialog(c);
        return this;
    }
}
