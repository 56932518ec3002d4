using UnityEngine;

/// <summary>
/// Free camera movement after the intro: dragging pans the camera over the ground, kept inside
/// Bounds. Enabled by ParliamentCameraScript once the camera is back at its initial view.
/// </summary>
public class MoveCamera : MonoBehaviour
{
    public Boundary Bounds = new Boundary();

    bool IsDragging;
    Vector3 LastMousePosition;

    void Update()
    {
        if (!GameSceneManager.GameIsPlaying || !Input.GetMouseButton(0))
        {
            IsDragging = false;
            return;
        }

        if (IsDragging)
        {
            // Measured in screen heights, so a drag over the whole height moves the camera by the
            // sensitivity (100 units by default).
            Vector3 Delta = (Input.mousePosition - LastMousePosition) / Screen.height;
            // The ground moves with the finger, so the camera moves the other way; the screen's
            // axes are turned by the camera's rotation and laid flat on the ground.
            Vector3 Right = transform.rotation * Vector3.right;
            Vector3 Up = transform.rotation * Vector3.up;
            Vector3 Move = (Right * Delta.x + Up * Delta.y) * -GeneralSettings.CameraMovementSensitivity;

            Vector3 Position = transform.position + new Vector3(Move.x, 0, Move.z);
            Position.x = Mathf.Clamp(Position.x, Bounds.xMin, Bounds.xMax);
            Position.z = Mathf.Clamp(Position.z, Bounds.zMin, Bounds.zMax);
            transform.position = Position;
        }

        LastMousePosition = Input.mousePosition;
        IsDragging = true;
    }
}
