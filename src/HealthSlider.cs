/*
 * Shows or hides a UI slider and sets its value, tinting the fill image green, yellow or red by
 * how high that value is.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthSlider : MonoBehaviour
{
    public Slider Slider;
    private Image FillImage;

    public void Awake()
    {
        Slider = GetComponent<Slider>();
        FillImage = Slider.fillRect.GetComponent<Image>();
    }

    public void Enable()
    {
        gameObject.SetActive(true);
        // Showing the slider resets it to 100, which also turns the fill green.
        Set(100.0f);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void Set(float Val)
    {
        if (Slider)
        {
            Slider.value = Val;

            // Values above 65 give green, above 40 up to 65 give yellow, and 40 or below give red,
            // so 50 shows yellow.
            if (Val > 65) FillImage.color = Color.green;
            else if (Val > 40) FillImage.color = Color.yellow;
            else FillImage.color = Color.red;
        }
    }
}
