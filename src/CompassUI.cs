/*
 * Places a UI marker where a world target appears on screen, pulled inward and clamped to a fixed
 * 900 by 460 canvas, and turns it to point from screen centre toward the target. SetDestination
 * snaps it into place and shows it, then LateUpdate eases position and rotation at the set speeds,
 * where zero means snap. Detatch hides it and clears the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompassUI : MonoBehaviour
{
    public Animation Anim;

    float CanvasWidth = 900.0f;
    float CanvasHeight = 460.0f;
    RectTransform Rect;

    public Transform Destination;

    float MaxLeft;
    float MaxTop;

    public float Offset = 40.0f;
    public Text CompassText;

    float MinLeft;
    float MinTop;

    public Image Image;

    float Xoraw;
    float Yoraw;
    float Compassrotation;

    public float PositionSpeed = 500;

    public float RotationSpeed;

    void Awake()
    {
        Rect = GetComponent<RectTransform>();

        MaxLeft = CanvasWidth;
        MinLeft = 0;

        MaxTop = CanvasHeight;
        MinTop = 0;
    }

    void LateUpdate()
    {
        MoveCompass();
    }

    Vector3 GetCompassNewPosition(Vector3 ViewPortPosition)
    {
        Vector2 _Center = new Vector2(0.5f, 0.5f);
        Vector2 _ViewPortPoint = new Vector2(ViewPortPosition.x, ViewPortPosition.y);
        Vector2 _Direction = (_ViewPortPoint - _Center).normalized;
        float x = 0, y = 0;

        // Viewport coordinates are scaled to canvas units, then pulled Offset units back toward
        // centre: viewport (1, 0.5) has direction (1, 0), giving x = 900 − 40 = 860 and y = 230.
        x = ViewPortPosition.x * CanvasWidth;
        x -= _Direction.x * Offset;

        y = ViewPortPosition.y * CanvasHeight;
        y -= _Direction.y * Offset;

        // Clamping keeps an off-screen target's marker on the canvas edge.
        x = Mathf.Clamp(x, MinLeft, MaxLeft);
        y = Mathf.Clamp(y, MinTop, MaxTop);

        return new Vector3(x, y, 0);
    }

    void MoveCompass()
    {
        if (Destination == null)
            return;
        var ViewPortPosition = Camera.main.WorldToViewportPoint(Destination.transform.position);

        var _NewPosition = GetCompassNewPosition(ViewPortPosition);

        if (PositionSpeed == 0)
        {
            Rect.anchoredPosition = _NewPosition;
        }
        else
        {
            Rect.anchoredPosition = Vector3.MoveTowards(Rect.anchoredPosition, _NewPosition, PositionSpeed * Time.deltaTime);
        }

        // Viewport is mapped to −1..1 around centre, and Atan2(x, y) is measured clockwise from
        // up. A target to the right gives 90°, which is negated because positive z turns
        // counterclockwise.
        float x = ViewPortPosition.x * 2 - 1;
        float y = ViewPortPosition.y * 2 - 1;
        x = Mathf.Clamp(x, -1, 1);
        y = Mathf.Clamp(y, -1, 1);

        float angle = Mathf.Atan2(x, y) * Mathf.Rad2Deg;

        Vector3 _Rotation = new Vector3(0, 0, -angle);

        if (RotationSpeed == 0)
        {
            Rect.transform.localEulerAngles = _Rotation;
        }
        else
        {
            // Euler angles read back as 0..360, so the target is taken within 180 degrees of them.
            _Rotation.z = Rect.transform.localEulerAngles.z + Mathf.DeltaAngle(Rect.transform.localEulerAngles.z, _Rotation.z);
            Rect.transform.localEulerAngles = Vector3.MoveTowards(Rect.transform.localEulerAngles, _Rotation, RotationSpeed * Time.deltaTime);
        }
    }

    internal void Detatch()
    {
        // Inactive markers count as free in CompassManager's pool, so hiding returns this one.
        gameObject.SetActive(false);
        Destination = null;
    }

    void CalcRotation()
    {
        Compassrotation = Mathf.Atan2(Xoraw, Yoraw) * Mathf.Rad2Deg;
    }

    public void SetDestination(Transform _Dest)
    {
        Destination = _Dest;
        // Needs Camera.main and a non-null target. It jumps straight to the target so the marker
        // does not slide in from its previous spot.
        var ViewPortPosition = Camera.main.WorldToViewportPoint(Destination.transform.position);

        Rect.anchoredPosition = GetCompassNewPosition(ViewPortPosition);
        gameObject.SetActive(true);
    }

    public void SetText(string Text)
    {
        CompassText.text = Text;
    }

    public void SetSprite(Sprite _Sprite)
    {
        Image.sprite = _Sprite;
    }

    public void Shake()
    {
        Anim.Play("Shake");
    }
}
