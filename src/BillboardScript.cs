/*
 * Sets its object's rotation each frame to match the main camera's, found once in Awake, so the
 * object stays parallel to the screen.
 */
using UnityEngine;

public class BillboardScript : MonoBehaviour
{

    private Camera MyCamera;

    void Awake()
    {

        MyCamera = Camera.main;
    }

    void Update()
    {
        transform.LookAt(transform.position + MyCamera.transform.rotation * Vector3.back, MyCamera.transform.rotation * Vector3.down);
        // LookAt leaves forward and up opposite to the camera's; this half turn about the x axis
        // flips both back into line with it.
        transform.Rotate(Vector3.left, 180);
    }
}
