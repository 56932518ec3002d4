/*
 * A UI fog sprite hides itself on Awake, is centered on a point by Initialize, and each frame
 * drifts diagonally at Speed units per second. Show activates it and hides it again after 12
 * seconds, and it also hides once its x passes the screen width plus 100.
 */
using UnityEngine;

public class FogCloud : MonoBehaviour
{
    public RectTransform Rect;
    private float Width;
    private float Height;
    private float xMovement;
    private float yMovement;
    public float Speed = 10f;

    #region Lifecycle

    private void Awake()
    {
        Rect = this.gameObject.GetComponent<RectTransform>();
        Width = Rect.sizeDelta.x;
        Height = Rect.sizeDelta.y;

        Hide();
    }
    #endregion
    /// <summary>
    /// Awake must have run first, since the direction and offset use the cached size.
    /// </summary>
    public void Initialize(Vector3 position)
    {
        //Determine movement direction
        if (position.x > (Width / 2))
        {
            xMovement = -1;
        }
        else
        {
            xMovement = 1;
        }

        if (position.y > Height / 2)
        {
            yMovement = -1;
        }
        else
        {
            yMovement = 1;
        }

        Rect.localScale = new Vector3(1, 1, 1);
        Rect.anchoredPosition = new Vector3(position.x - Width / 2, position.y - Height / 2, position.z);
        Rect.anchoredPosition3D = new Vector3(Rect.anchoredPosition3D.x, Rect.anchoredPosition3D.y, 0);
    }

    public void SetColor(Color Color)
    {
        this.gameObject.GetComponent<UnityEngine.UI.Image>().color = Color;
    }

    public void SetSpeed(float speed)
    {
        Speed = speed;
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        // Each call starts its own timer, so repeated calls each schedule a Hide.
        StartCoroutine(HideAfterWhile(12));
    }


    System.Collections.IEnumerator HideAfterWhile(float Delay)
    {
        yield return new WaitForSeconds(Delay);
        Hide();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    private void Update()
    {
        Rect.anchoredPosition = new Vector3(Rect.anchoredPosition.x + Speed * Time.deltaTime * xMovement,
                       Rect.anchoredPosition.y + Speed * Time.deltaTime * yMovement, 0);

        // Only the right edge is tested, so leftward fog is hidden by the timer.
        if (Rect.anchoredPosition.x > (Screen.width + 100))
        {
            Hide();
        }


    }

}
