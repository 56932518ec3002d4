/*
 * Flies a plane level and straight toward a target point, drops its bomb once it comes within 50
 * units of the target on the ground plane, and hides itself five seconds later. Init places and
 * aims the plane, resets the drop flag, subscribes to the scene's pause and resume events so the
 * engine sound pauses and resumes with the game, and starts that sound. Update moves the plane
 * only while the game is playing, and on the drop it starts the bomb and raises the static
 * OnAirplaneBombFired event. DisableAfterSomeTime stops the plane and removes the pause and resume
 * handlers that Init added.
 */
using System.Collections;
using UnityEngine;

public class ParliamentAirPlane : MonoBehaviour
{
    public delegate void AirplaneBombFire();
    /// <summary>
    /// Static, so listeners such as the camera can subscribe before any plane exists; raised once
    /// per Init, when the bomb is released.
    /// </summary>
    public static AirplaneBombFire OnAirplaneBombFired;
    public static ParliamentAirPlane Instance;

    public float Speed = 50;
    public float InitialOffset = 200f;
    bool shouldBeMoving;
    public ParliamentAirplaneBomb Bomb;

    bool HasFired;
    Vector3 DestintionPosition;

    public AudioClip PlaneAudioClip;
    AudioSourceItem PlaneAudioSourceItem;

    private void Awake()
    {
        Instance = this;
    }

    public void Init(Transform HitPoint, Vector3 StartPosition)
    {
        DestintionPosition = HitPoint.position;
        // A zero start position means no start was given: the plane is moved over the target at
        // its own height, then shifted InitialOffset back and to the left along its current local
        // axes, so 200 gives a 200 by 200 unit diagonal approach.
        if (StartPosition == Vector3.zero)
        {
            transform.position = new Vector3(HitPoint.position.x, transform.position.y, HitPoint.position.z);
            transform.Translate(new Vector3(-InitialOffset, 0, -InitialOffset), Space.Self);
        }
        else
        {

            transform.position = StartPosition;
        }

        // Aiming at the target raised to the plane's own height keeps its forward axis level, so
        // the local forward move in Update never changes altitude.
        transform.LookAt(new Vector3(HitPoint.position.x, transform.position.y, HitPoint.position.z));

        shouldBeMoving = true;
        HasFired = false;
        gameObject.SetActive(true);

        ParliamentSceneManager.Instance.OnGamePaused += OnGamePaused;
        ParliamentSceneManager.Instance.OnGameResumed += OnGameResumed;

        if (AudioSourcesManager.Instance)
        {
            PlaneAudioSourceItem = AudioSourcesManager.Instance.PlaySound(PlaneAudioClip, 0.8f, 0.9f);
        }
    }

    private void OnGameResumed(float PauseTime)
    {
        if(PlaneAudioSourceItem)
        {
            PlaneAudioSourceItem.Play();
        }
    }

    private void OnGamePaused()
    {
        if (PlaneAudioSourceItem)
        {
            PlaneAudioSourceItem.Pause();
        }
    }

    void Update()
    {
        if (shouldBeMoving && GameSceneManager.GameIsPlaying)
        {
            // At Speed 50 and 60 frames a second, this is about 0.83 units per frame.
            transform.Translate(new Vector3(0, 0, Speed * Time.deltaTime), Space.Self);
            if (!HasFired)
            {
                // Altitude is ignored by measuring on the X and Z axes only; at Speed 50 the 50
                // unit radius means release about one second before the plane passes over the
                // target.
                if (Vector2.Distance(new Vector2(transform.position.x, transform.position.z),
                    new Vector2(DestintionPosition.x, DestintionPosition.z)) < 50)
                {
                    Bomb.Init();
                    Bomb.Fire(DestintionPosition);

                    // Setting HasFired keeps it to one drop per Init.
                    HasFired = true;
                    StartCoroutine(DisableAfterSomeTime());
                    if (OnAirplaneBombFired != null)
                    {
                        OnAirplaneBombFired.Invoke();
                    }
                }
            }
        }
    }

    IEnumerator DisableAfterSomeTime()
    {
        yield return new WaitForSeconds(5);
        shouldBeMoving = false;
        gameObject.SetActive(false);

        ParliamentSceneManager.Instance.OnGamePaused -= OnGamePaused;
        ParliamentSceneManager.Instance.OnGameResumed -= OnGameResumed;

    }

    private void OnDestroy()
    {
        // The engine sound is stopped only if it is still playing when the plane is destroyed.
        if (PlaneAudioSourceItem != null && PlaneAudioSourceItem.Source.isPlaying)
        {
            PlaneAudioSourceItem.Stop();
            PlaneAudioSourceItem = null;
        }
    }
}
