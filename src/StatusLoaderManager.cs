/*
 * Loads and saves stored items on the server through one shared WWWSynchronizer. A load subscribes
 * to both Synchronizer load events, and whichever handler fires first removes both subscriptions
 * and hides the Loading object. A successful load also refreshes the profile screen if one exists.
 */
using UnityEngine;
using UnityModules.DB;

public class StatusLoaderManager : MonoBehaviour
{
    static WWWSynchronizer WWWSynchronizer = new WWWSynchronizer();

    public static void LoadStatusFromServer()
    {
        // Each load adds the handlers again, so a second call made before the first one finishes
        // leaves a duplicate subscription for that round.
        Synchronizer.OnLoadSuccess += SynchronizerOnLoadSuccess;
        Synchronizer.OnLoadError += SynchronizerOnLoadError;

        Debug.Log("Let us load from server");
        StorageItemsManager.LoadFromServer(WWWSynchronizer);
    }

    static void SynchronizerOnLoadError(UnityModules.Services.Error error)
    {
        Synchronizer.OnLoadSuccess -= SynchronizerOnLoadSuccess;
        Synchronizer.OnLoadError -= SynchronizerOnLoadError;

        PermanentObjects.Instance.Loading.SetActive(false);
    }

    static void SynchronizerOnLoadSuccess(int Ver)
    {
        Synchronizer.OnLoadSuccess -= SynchronizerOnLoadSuccess;
        Synchronizer.OnLoadError -= SynchronizerOnLoadError;

        PermanentObjects.Instance.Loading.SetActive(false);

        if (PlayerProfileUI.Instance != null)
            PlayerProfileUI.Instance.Refresh();
    }

    public static void SaveStatusToServer()
    {
        int StackLength = StorageItemsManager.SaveStackLength();

        // Five or fewer queued saves stay local; the sixth one triggers a single upload of the
        // whole stack.
        if (StackLength > 5)
        {
            Debug.Log("SaveStatusToServer, StackLength=" + StackLength);
            StorageItemsManager.SaveStackToServer(WWWSynchronizer);
        }
    }
}
