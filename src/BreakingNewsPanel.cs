/*
 * Shows one message from GameSceneManager.LastBreakingNewsMessages, with its image, channel logo
 * and wrapped, localized text, and steps backward or forward through that list. Awake shows only
 * the child of BreakingNewsWords named after the current language. Init fills the content and
 * enables Next and Prev according to where the shown message sits in the list. Next and Prev find
 * the neighbouring message by reference and call Init again.
 */
using UnityEngine;
using UnityEngine.UI;

public class BreakingNewsPanel : MonoBehaviour
{

    public Image ChannelLogoImage;
    public Image Image;
    public Text Text;
    [System.NonSerialized]
    public Sprite ChannelSprite;
    BreakingNewsMessage ShownMessage;
    public Button NextButton;
    public Button PrevButton;
    public GameObject ImageWrapper;
    public GameObject BreakingNewsWords;
    public void Awake()
    {
        // The language is checked only here, so a later language change does not update which
        // child is shown.
        for (int i = 0; i < BreakingNewsWords.transform.childCount; i++)
        {
            Transform Child = BreakingNewsWords.transform.GetChild(i);
            if (Child.name == DictionaryManager.CurrentLang.ToString())
            {
                Child.gameObject.SetActive(true);
            }
            else
            {
                Child.gameObject.SetActive(false);
            }
        }
    }
    public void Init(BreakingNewsMessage Message)
    {
        ShownMessage = Message;
        Sprite img = Message.GetSprite();
        if (img != null)
        {
            Image.sprite = img;
            // Set to white so the sprite is drawn untinted.
            Image.color = Color.white;
            if (ImageWrapper != null)
            {
                ImageWrapper.SetActive(true);
            }
        }
        
        else
        {
            if (ImageWrapper != null)
            {
                ImageWrapper.SetActive(false);
            }
        }
        ChannelSprite = Message.Channel.GetSprite();


        ChannelLogoImage.sprite = ChannelSprite;
        ChannelLogoImage.color = Color.white;
        // Lines are split with a limit of 30 here, against 35 in BoxDialog.
        Text.text = GameManager.Localize(GameManager.SplitIntoLinesIfNeeded( Message.Text, 30));

        if (!hasNext())
        {
            NextButton.interactable = false;
        }
        else
        {
            NextButton.interactable = true;
        }
        if (!hasPrev())
        {
            PrevButton.interactable = false;
        }
        else
        {
            PrevButton.interactable = true;
        }
    }

    /// <summary>
    /// False with fewer than two messages, or when the shown message is the last element. The
    /// comparison is by reference, so a message missing from the list counts as having a next one.
    /// </summary>
    bool hasNext()
    {
        if (GameSceneManager.LastBreakingNewsMessages.Count < 2)
        {
            return false;
        }
        else if (ShownMessage == GameSceneManager.LastBreakingNewsMessages[GameSceneManager.LastBreakingNewsMessages.Count - 1])
        {
            return false;
        }
        return true;
    }

    bool hasPrev()
    {
        if (GameSceneManager.LastBreakingNewsMessages.Count < 2)
        {
            return false;
        }
        else if (ShownMessage == GameSceneManager.LastBreakingNewsMessages[0])
        {
            return false;
        }
        return true;
    }
    public void Next()
    {
        if (!hasNext())
        {
            return;
        }

        // Walks the list until it meets the shown message, then takes the following item: with [A,
        // B, C] showing B, it picks C. If the shown message is not in the list, nothing changes.
        BreakingNewsMessage TheNextOne = null;
        bool setNext = false;
        foreach (var item in GameSceneManager.LastBreakingNewsMessages)
        {

            if (setNext)
            {
                TheNextOne = item;
                break;
            }
            else if (item == ShownMessage)
            {
                setNext = true;
            }

        }
        if (TheNextOne != null)
        {
            Init(TheNextOne);
        }
        
    }
    public void Prev()
    {
        if (!hasPrev())
        {
            return;
        }

        // Tracks the item seen just before the match: with [A, B, C] showing B, it picks A.
        BreakingNewsMessage Previous = null;
        foreach (var item in GameSceneManager.LastBreakingNewsMessages)
        {

            if (item == ShownMessage)
            {
                break;
            }
            Previous = item;
        }
        if (Previous != null)
        {
            Init(Previous);
        }

    }
}
