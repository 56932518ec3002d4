/*
 * Switches scenes and registers itself as Instance in Awake. Every load goes through LoadScene,
 * which first raises OnBeforeSceneLoad with the target name and then loads at once or in a
 * coroutine. The named shortcuts only pick the scene and mode. Parliament and Bosphorous load
 * asynchronously. Going to main first resets static state and raises OnBackToMain. Going to
 * pick_level first saves status to the server.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public delegate void BackToMain();
    public BackToMain OnBackToMain;
    public delegate void SceneLoad(string Name);
    public SceneLoad OnBeforeSceneLoad;
    public static SceneLoader Instance;
    void Awake()
    {
        Instance = this;
    }

    public void ReloadActiveScene()
    {
        LoadScene(SceneManager.GetActiveScene().name);
    }
    public void LoadScene(string Name, bool async = false)
    {
        if (OnBeforeSceneLoad != null)
        {
            OnBeforeSceneLoad(Name);
        }
        if (async)
        {
            StartCoroutine(LoadSceneAsyncCoroutine(Name));
        }
        else
        {
            SceneManager.LoadScene(Name);
        }
    }
    IEnumerator LoadSceneAsyncCoroutine(string Name)
    {
        // Only waits for the load to finish and reports no progress.
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(Name);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
    public void GoToMainScene()
    {
        // Statics are reset before listeners run and before the load, so handlers already see the
        // reset values.
        GameManager.ResetStaticVariables();
        if (OnBackToMain != null)
        {
            OnBackToMain();
        }
        LoadScene("main");
    }
    public void GoToMarket()
    {
        LoadScene("market");
    }
    public void GoToPickLevel()
    {
        StatusLoaderManager.SaveStatusToServer();
        LoadScene("pick_level");
    }
    public void GoToParliament()
    {
        LoadScene("Parliament",true);
    }
    public void GoToBosphorous()
    {
        LoadScene("Bosphorous",true);
    }
    public void GoToSettings()
    {
        LoadScene("settings");
    }
    public void Quit()
    {
        Debug.Log("Let us Quit");
        Application.Quit();
    }
}
