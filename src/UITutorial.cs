/*
 * Drives one tutorial overlay that Awake registers as the static Instance and hides. ShowTutorial
 * stores a target, moves the pointer image onto it, places localized text at a fixed offset, shows
 * the overlay and picks the pointer animation. HideTutorial clears the target and deactivates the
 * overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorial : MonoBehaviour
{
    public RectTransform Destination;
    public Image Image;
    public Text Text;
    public bool IsShowingTutorial { get; private set; }

    public static UITutorial Instance;

    public enum PointerAnimation
    {
        Click,
        DragDownRight
    }

    public Animator Pointer;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
        IsShowingTutorial = false;
    }

    void PointToDestination(UITutorialTextPosition pos)
    {
        // The text goes 250 units from the target in the chosen direction, e.g. AboveLeft gives
        // (-250, 250).
        Image.transform.position = Destination.position;
        if (pos == UITutorialTextPosition.Above)
            Text.transform.position = Destination.position + new Vector3(0, 250);
        else if (pos == UITutorialTextPosition.Bottom)
            Text.transform.position = Destination.position + new Vector3(0, -250);
        else if (pos == UITutorialTextPosition.AboveLeft)
            Text.transform.position = Destination.position + new Vector3(-250, 250);
        if (pos == UITutorialTextPosition.BottomRight)
            Text.transform.position = Destination.position + new Vector3(250, -250);
    }

    public enum UITutorialTextPosition
    {
        Above,
        AboveLeft,
        Bottom,
        BottomRight
    }

    public void ShowTutorial(RectTransform _Dest, string TextKey, UITutorialTextPosition pos = UITutorialTextPosition.Above, PointerAnimation PointerAnimation = PointerAnimation.Click)
    {
        IsShowingTutorial = true;
        // This is assigned before PointToDestination because that method reads Destination.
        Destination = _Dest;
        PointToDestination(pos);
        // The text is looked up by key, split with a width argument of 25, then localized.
        Text.text = GameManager.Localize(GameManager.SplitIntoLines(DictionaryManager.Get(TextKey), 25));
        gameObject.SetActive(true);
        Image.gameObject.SetActive(true);
        Text.gameObject.SetActive(true);
        // The bool is set on both branches so that a DragDownRight from an earlier call does not
        // carry over into a Click.
        if(PointerAnimation == PointerAnimation.DragDownRight)
        {
            Pointer.SetBool("DragDownRight", true);
        }
        else
        {
            Pointer.SetBool("DragDownRight", false);
        }
    }

    public void HideTutorial()
    {
        IsShowingTutorial = false;
        // Only the root is deactivated here. The image and text keep their own active state until
        // the next ShowTutorial call.
        Destination = null;
        gameObject.SetActive(false);
    }
}
