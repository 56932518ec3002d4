/*
 * Exposes shared audio clips and a loading object through a static reference that survives scene
 * loads.
 */
using UnityEngine;
public class PermanentObjects : MonoBehaviour
{
    public static PermanentObjects Instance;
    public PermanentAudioClips AudioClips;
    public GameObject Loading;
    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
    }
}
