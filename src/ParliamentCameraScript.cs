/*
 * Moves the camera through a scripted sequence: following the plane, following the bomb, idling,
 * gliding back to a reference camera's pose, then handing control to MoveCamera. Awake subscribes
 * to the static bomb event; the first drop switches to following the bomb and starts a chain of
 * two timed coroutines, leading to idle after FollowBombSeconds and then to the return glide after
 * LookAtFirstBombIdleSeconds. Update runs one step of the current Mode each frame. All SmoothDamp
 * calls share one velocity, so speed carries over when the mode changes. When the glide arrives,
 * the camera snaps into place and the scene manager is told that gameplay starts.
 */
using System.Collections;
using UnityEngine;

public class ParliamentCameraScript : MonoBehaviour
{

    MoveCamera MoveCameraScript;

    public GameObject Airplane;
    public GameObject AirplaneBomb;
    /// <summary>
    /// A Camera is used only as a reference: its transform is the pose to return to and its
    /// orthographicSize is the zoom every mode eases toward.
    /// </summary>
    public Camera InitialCameraTransform;
    public Camera ThisCamera;
    public ParlimanetCameraMode Mode;
    public static ParliamentCameraScript Instance;

    /// <summary>
    /// Offsets are in the target's local space, through TransformPoint, so they turn with the plane
    /// or bomb.
    /// </summary>
    public Vector3 OffsetToAirplane = new Vector3(10, 15, 0);
    public Vector3 OffsetToAirplaneBomb = new Vector3(20, 0, -40);

    public float followAirplaneSmoothTime = 0.6f;
    public float followAirplaneBombSmoothTime = 0.6f;
    public float MoveBackToInitialPostionSmoothTime = 2f;
    public float FollowBombSeconds = 1.5f;
    public float LookAtFirstBombIdleSeconds = 10f;

    /// <summary>
    /// This is SmoothDamp's running velocity, shared by every mode.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    public float RotationSpeed = 10;

    private void Awake()
    {
        ThisCamera = GetComponent<Camera>();
        Instance = this;
        MoveCameraScript = GetComponent<MoveCamera>();


        // Only the first bomb drop is handled; the handler unsubscribes itself when it runs, or
        // OnDestroy removes it.
        ParliamentAirPlane.OnAirplaneBombFired += OnAirplaneBombFired;
    }

    private void OnAirplaneBombFired()
    {
        ParliamentAirPlane.OnAirplaneBombFired -= OnAirplaneBombFired;

        Mode = ParlimanetCameraMode.FollowingAirplaneBomb;
        if (Instance != null)
        {
            StartCoroutine(IdleCameraAfterWhile());
        }
    }

    void OnDestroy()
    {
        Instance = null;
        ParliamentAirPlane.OnAirplaneBombFired -= OnAirplaneBombFired;
        StopCoroutine(IdleCameraAfterWhile());
    }

    IEnumerator IdleCameraAfterWhile()
    {
        // Once FollowBombSeconds have passed, Idle stops the camera where it is and the second
        // timer starts.
        yield return new WaitForSeconds(FollowBombSeconds);
        Mode = ParlimanetCameraMode.Idle;
        StartCoroutine(MoveToIntialPositionAfterWhile());
    }

    IEnumerator MoveToIntialPositionAfterWhile()
    {
        yield return new WaitForSeconds(LookAtFirstBombIdleSeconds);
        Mode = ParlimanetCameraMode.MovingToInitialPosition;
    }

    void Update()
    {
        if (Mode == ParlimanetCameraMode.Idle)
        {
            // The factor is speed times deltaTime: 0.6 times 0.016 is about 0.01, so each frame
            // closes about one percent of the zoom gap, an exponential approach.
            ThisCamera.orthographicSize = Mathf.Lerp(ThisCamera.orthographicSize,
                InitialCameraTransform.orthographicSize, followAirplaneBombSmoothTime * Time.deltaTime);
        }
        else if (Mode == ParlimanetCameraMode.FollowingAirplaneFirstPosition)
        {
            // Snaps once onto the plane, so the smooth follow that comes next does not start with
            // a long glide from far away.
            Vector3 p = Airplane.transform.TransformPoint(OffsetToAirplane);
            transform.position = p;
            Mode = ParlimanetCameraMode.FollowingAirplane;
        }
        else if (Mode == ParlimanetCameraMode.FollowingAirplane)
        {
            Vector3 p = Airplane.transform.TransformPoint(OffsetToAirplane);
            transform.position = Vector3.SmoothDamp(transform.position, p, ref velocity, followAirplaneSmoothTime);

        }
        else if (Mode == ParlimanetCameraMode.FollowingAirplaneBomb)
        {
            Vector3 p = AirplaneBomb.transform.TransformPoint(OffsetToAirplaneBomb);
            transform.position = Vector3.SmoothDamp(transform.position, p, ref velocity, followAirplaneBombSmoothTime);

            ThisCamera.orthographicSize = Mathf.Lerp(ThisCamera.orthographicSize,
                 InitialCameraTransform.orthographicSize, followAirplaneBombSmoothTime * Time.deltaTime);
        }
        else if (Mode == ParlimanetCameraMode.MovingToInitialPosition)
        {
            float d = Vector3.Distance(transform.position, InitialCameraTransform.transform.position);
            // Lerp and Slerp only approach their target, so within 0.5 units the pose and zoom are
            // set exactly; leaving MovingToInitialPosition makes gameplay start only once.
            if (d < 0.5)
            {
                transform.position = InitialCameraTransform.transform.position;
                transform.rotation = InitialCameraTransform.transform.rotation;
                Mode = ParlimanetCameraMode.FreeMove;
                MoveCameraScript.enabled = true;
                ThisCamera.orthographicSize = InitialCameraTransform.orthographicSize;

                ParliamentSceneManager.Instance.TriggerOnGamePlayStart();
            }
            else
            {
                transform.position = Vector3.SmoothDamp(transform.position,
                    InitialCameraTransform.transform.position, ref velocity, MoveBackToInitialPostionSmoothTime);

                transform.rotation = Quaternion.Slerp(transform.rotation, InitialCameraTransform.transform.rotation,
                    RotationSpeed * Time.deltaTime);

                ThisCamera.orthographicSize = Mathf.Lerp(ThisCamera.orthographicSize,
                    InitialCameraTransform.orthographicSize, followAirplaneBombSmoothTime * Time.deltaTime);
            }


        }
    }
}
