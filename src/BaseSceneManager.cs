/*
 * Gives scenes parameterless public methods that Unity UI events can call directly. They play the
 * click or whoosh sounds through PermanentObjects, or forward navigation to the SceneLoader
 * singleton. Each method does nothing when its singleton is null, for example when a scene runs
 * without those persistent objects loaded.
 */
using UnityEngine;

public class BaseSceneManager : MonoBehaviour
{

    public void PlayClickAudio()
    {
        if (PermanentObjects.Instance != null)
        {
            PermanentObjects.Instance.AudioClips.PlayClickClip();
        }
    }

    public void PlayWooshAudio()
    {
        if (PermanentObjects.Instance != null)
        {
            // Plays at 0.4, quieter than the 0.7 that the dialog sounds use.
            PermanentObjects.Instance.AudioClips.PlayWooshClip(.4f);
        }
    }



    public void GoToBosphorous()
    {
        if (SceneLoader.Instance != null)
        {
            SceneLoader.Instance.GoToBosphorous();
        }
    }

    public void GoToParliament()
    {
        if (SceneLoader.Instance != null)
        {
            SceneLoader.Instance.GoToParliament();
        }
    }

    public void GoToMain()
    {
        if (SceneLoader.Instance != null)
        {
            SceneLoader.Instance.GoToMainScene();
        }
    }

    public void GoToMarket()
    {
        if (SceneLoader.Instance != null)
        {
            SceneLoader.Instance.GoToMarket();
        }
    }

    public void GoToSettings()
    {
        if (SceneLoader.Instance != null)
        {
            SceneLoader.Instance.GoToSettings();
        }
    }

    public void GoToPickLevel()
    {
        if (SceneLoader.Instance != null)
        {
            SceneLoader.Instance.GoToPickLevel();
        }
    }

}
