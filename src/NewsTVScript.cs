/*
 * Switches a TV between two images: turning on shows the on image and hides the off one, turning
 * off does the reverse, and it starts off when awakened.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsTVScript : MonoBehaviour {
    public Image TurnedOff;
    public Image TurnedOn;
    public Image ChannelLogo;

    private void Awake()
    {
        TurnOff();
    }

    public void TurnOn()
    {
        if (TurnedOn != null)
        {
            TurnedOn.gameObject.SetActive(true);
        }
        if (TurnedOff != null)
        {
            TurnedOff.gameObject.SetActive(false);
        }
    }
    public void TurnOff()
    {
            TurnedOn.gameObject.SetActive(false);
            TurnedOff.gameObject.SetActive(true);
    }
}
