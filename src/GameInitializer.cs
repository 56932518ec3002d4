/*
 * Runs the start-up sequence during loading. Each init step reports to GameLoadingProgressManager
 * under a weighted step name registered in Awake, and when the visual progress ends the main scene
 * is loaded. Some steps finish at once. Settings, login, the dictionary update, breaking news and
 * the first-run status load finish in server callbacks, and the device login starts only after
 * settings arrive. Error paths still mark their steps done, so a failed request does not hold
 * loading back. A coroutine logs any step not at 100 percent after 15 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityModules;

using UnityModules.Services;
using UnityModules.Network;
using UnityModules.Commerce;


public class GameInitializer : MonoBehaviour
{
    public static GameInitializer Instance;

    void Awake()
    {
        // Registering loading steps and their weights
		GameLoadingProgressManager.RegisterProgressStep("facebook", 1f);
		GameLoadingProgressManager.RegisterProgressStep("unity_modules", 1f);
		GameLoadingProgressManager.RegisterProgressStep("settings", 10f);
		GameLoadingProgressManager.RegisterProgressStep("store", 20f);
		GameLoadingProgressManager.RegisterProgressStep("init_dictionary", 5f); 
		GameLoadingProgressManager.RegisterProgressStep("update_dictionary", 10f); 
		GameLoadingProgressManager.RegisterProgressStep("levelup", 20f);
        GameLoadingProgressManager.RegisterProgressStep("login", 20f);
		GameLoadingProgressManager.RegisterProgressStep("breaking_news", 10f);
        GameLoadingProgressManager.RegisterProgressStep("purchaser", 2f);
        GameLoadingProgressManager.RegisterProgressStep("first_run_load", 20f);

        GameLoadingProgressManager.OnLoadingProgressEnded += delegate ()
        {
        };

        // When the progress bar animation finishes, go to the main scene
        GameLoadingProgressManager.OnLoadingVisualProgressEnded += delegate ()
        {
            SceneLoader.Instance.GoToMainScene();
        };

        // Logs the progress steps that are still not done
        StartCoroutine("PrintNotDoneProgressSteps");
    }

    void Start()
    {
        StartInitialization();
    }

    /// <summary>
    /// InitLevelUp runs before InitUnityModulesStore because the store packs use the Points
    /// currency. InitBreakingNews, which reads DictionaryManager.CurrentLang, runs after
    /// InitDictionary.
    /// </summary>
    public void StartInitialization()
    {
        this.InitFacebook();
        this.InitPlayer();
        this.InitDictionary();
        this.InitGlobalSettings();
        this.InitUnityModules();
        this.InitUnityModulesLevelUp();
        this.InitUnityModulesStore();
        this.InitPurchaser();
        this.InitBreakingNews();

        this.CheckForFirstRunLoad();
    }

	void InitBreakingNews()
	{
		BreakingNewsManager.Init();

		GetBreakingNewsRequest Req = new GetBreakingNewsRequest()
		{
			Lang = DictionaryManager.CurrentLang.ToString(),
			LastUpdateTime = BreakingNewsManager.LastUpdateTime,
			LastUpdateVersion = BreakingNewsManager.LastUpdateVersion
		};

		API.GetBreakingNews(Req, OnGetBreakingNewsResult);
	}

	void OnGetBreakingNewsResult(GetBreakingNewsResult result)
	{
        // Marked done before the result is checked, so a failed request still completes the step.
        // Stored channels and messages are loaded in both cases.
        GameLoadingProgressManager.ProgressStepIsDone("breaking_news");
		if (result.isError)
		{
		}
		else
		{
			BreakingNewsManager.Update(result.IDs, result.Messages, 
				result.Channels, result.UpdateTime, result.UpdateVersion);
		}

		BreakingNewsManager.FillChannelsFromStorage();
		BreakingNewsManager.FillMessagesFromStorage();
	}

	void InitPlayer()
    {
        Player.Init();
    }

     void UpdateDictionary()
    {
        GetGameTextsRequest Req = new GetGameTextsRequest()
        {
            Lang = DictionaryManager.CurrentLang.ToString(),
            LastUpdateTime = DictionaryManager.LastUpdateTime,
            LastUpdateVersion = DictionaryManager.LastUpdateVersion
        };

        API.GetGameTexts(Req, OnGetGameTextsResult);
    }

    void OnGetGameTextsResult(GetGameTextsResult result)
    {
        GameLoadingProgressManager.ProgressStepIsDone("update_dictionary");

        // A successful result with no values leaves the dictionary unchanged.
        if (result.isError)
        {
        }
        else if (result.Values.Count > 0)
        {
            DictionaryManager.UpdateValues(result.Values, result.UpdateTime, result.UpdateVersion);
        }
    }

    void InitDictionary()
    {
        DictionaryManager.Initialize();
        GameLoadingProgressManager.ProgressStepIsDone("init_dictionary");
        this.UpdateDictionary();
    }

    void OnDestroy()
    {
        StopCoroutine("PrintNotDoneProgressSteps");
    }

    /// <summary>
    /// Runs once, 15 seconds after Awake; steps that are still unfinished after that are not
    /// checked again.
    /// </summary>
    IEnumerator PrintNotDoneProgressSteps()
    {
        yield return new WaitForSeconds(15);
        foreach(KeyValuePair<string, GameLoadingProgressManagerStep> item in GameLoadingProgressManager.ProgressSteps)
        {
            if (item.Value.Percent < 100) Debug.Log(item.Key + " load progress=" + item.Value.Percent + "% , so it is not toatally done");
        }
    }

    void CheckForFirstRunLoad()
    {
        // On a first run the step waits for the synchronizer's load callbacks; otherwise it is
        // done at once.
        if(GameManager.IsFirstRun)
        {
            UnityModules.DB.Synchronizer.OnLoadError += OnFirstRunLoadError;
            UnityModules.DB.Synchronizer.OnLoadSuccess += OnFirstRunLoadSuccess;

            StatusLoaderManager.LoadStatusFromServer();
        }
        else
        {
            GameLoadingProgressManager.ProgressStepIsDone("first_run_load");
        }
    }

    void OnFirstRunLoadSuccess(int Ver)
    {
        UnityModules.DB.Synchronizer.OnLoadError -= OnFirstRunLoadError;
        UnityModules.DB.Synchronizer.OnLoadSuccess -= OnFirstRunLoadSuccess;
        GameLoadingProgressManager.ProgressStepIsDone("first_run_load");
    }

    /// <summary>
    /// The step is marked done on every error, including one that leads to a retry. MissingData
    /// unsubscribes both handlers and ends the wait. Any other error leaves them subscribed and
    /// starts API.RetryAfterWhile(5), so a later success or error still reaches these handlers and
    /// marks the step done again.
    /// </summary>
    void OnFirstRunLoadError(Error error)
    {
        GameLoadingProgressManager.ProgressStepIsDone("first_run_load");
        if(error == Error.MissingData)
        {
            UnityModules.DB.Synchronizer.OnLoadError -= OnFirstRunLoadError;
            UnityModules.DB.Synchronizer.OnLoadSuccess -= OnFirstRunLoadSuccess;
        }
        else
        {
            StartCoroutine(API.RetryAfterWhile(5));
        }
    }

    void InitUnityModules()
    {
        UnityModulesPrefs.Activate<UnityModulesUnityPlayerPrefs>();
        GameLoadingProgressManager.ProgressStepIsDone("unity_modules");
    }

    public void InitPurchaser()
    {
        // Marked done before the purchaser is activated or initialized, so loading does not wait
        // on the purchaser's result.
        GameLoadingProgressManager.ProgressStepIsDone("purchaser");
        UnityModulesIAPurchaser.OnPurchaserInitialized += delegate ()
        {

        };

        UnityModulesIAPurchaser.OnPurchaserInitializeFailed += delegate (IAPurchaserInitializationFailureReason reason)
        {

        };

        UnityModulesIAPurchaser.Activate<UnityIAPurchaser>();
        // Products are defined before initialization is requested.
        UnityModulesIAPurchaser.Instance.DefineMarketItemsAsProducts();
        UnityModulesIAPurchaser.Instance.InitializePurchaser();
    }

    void InitUnityModulesLevelUp()
    {
        FailedCoupStoreManager.InitLevelUp();

        // The profile panel's points are refreshed only if the panel instance exists at this
        // point.
        if(PlayerProfileUI.Instance)
            PlayerProfileUI.Instance.RefreshPoints();

        GameLoadingProgressManager.ProgressStepIsDone("levelup");
    }

    void InitUnityModulesStore()
    {
        FailedCoupStoreManager.InitStore();

        GameLoadingProgressManager.ProgressStepIsDone("store");
    }

    void InitFacebook()
    {
        // The facebook step and the login and logout subscriptions happen only when the platform
        // reports it is initialized, not when Initialize is called.
        SocialsManager.OnPlatformInit += delegate (PlatformType Type)
        {
            GameLoadingProgressManager.ProgressStepIsDone("facebook");
            SocialsManager.OnLoginSuccess += OnFacebookLogin;
            SocialsManager.OnLogoutSuccess += OnFacebookLogOut;
        };

        SocialsManager.Initialize();
    }

    void OnFacebookLogOut(PlatformType Type)
    {
    }

    void OnFacebookLogin(PlatformType Type, SocialProfile Profile)
    {
        StatusLoaderManager.SaveStatusToServer();
        LoginWithFacebookRequest Request = new LoginWithFacebookRequest()
        {
            Avatar = Profile.Avatar,
            ProfileId = Profile.ProfileId,
            CustomId = GameManager.DeviceCustomId,
            Fullname = Profile.DisplayName,
        };
        API.LoginWithFacebook(Request, OnFacebookLoginResult);
    }

    void OnFacebookLoginResult(LoginResult result)
    {
        Player.OnLogin(result);
        if (!result.isError)
        {
            // int.Parse throws if PlayerID is not a whole number.
            Player.IdWithFacebook = int.Parse(result.PlayerID);
             
            // A Facebook player ID that differs from the device-login ID leads to a status reload
            // from the server, and the loading overlay stays up. A matching ID or an error hides
            // the overlay.
            if(Player.IdWithFacebook != Player.IdWithCustomId)
            {
                StatusLoaderManager.LoadStatusFromServer();
                return;
            }
            else
            {
                PermanentObjects.Instance.Loading.SetActive(false);
            }
        }
        else
        {
            PermanentObjects.Instance.Loading.SetActive(false);
        }
    }

    void InitGlobalSettings()
    {
        GameSettings.Initialize();
        this.GetGameSettings();
    }

    void GetGameSettings()
    {
        GetGameSettingsRequest Req = new GetGameSettingsRequest()
        {
            GameVersion = GameSettings.GameVersion.ToString(),
            os = GameSettings.OS,
            LastUpdateTime = GameSettings.LastUpdateTime,
            LastUpdateVersion = GameSettings.LastUpdateVersion
        };
        API.GetGameSettings(Req, OnGetGameSettingsResult);
    }

    void OnGetGameSettingsResult(GetGameSettingsResult result)
    {
        GameLoadingProgressManager.ProgressStepIsDone("settings");
        // The device login only follows a successful settings fetch. On failure the login step is
        // marked done here instead, so loading still ends.
        if (!result.isError)
        {
            GameSettings.UpdateValues(result.Values, result.UpdateTime, result.UpdateVersion);
            this.LoginWithCustomId();
        }
        else
        {
            GameLoadingProgressManager.ProgressStepIsDone("login");
            Debug.LogWarning("OnGetGlobalSettingsResult error = " + result.Error + ", retry after 1 second");
            ShowErrorNotification(result.Error);
        }
    }

    /// <summary>
    /// A lost connection or a server under maintenance is told to the player; other errors are not.
    /// </summary>
    void ShowErrorNotification(Error error)
    {
        if(error == Error.InternetConnection)
        {
            Dialogs.Notification.SetText(DictionaryManager.Get("no_internet")).SetDuration(5).Show();
        }
        else if(error == Error.ServiceNotAvailable)
        {
            Dialogs.Notification.SetText(DictionaryManager.Get("server_down")).SetDuration(5).Show();
        }
    }

    void LoginWithCustomId()
    {
        LoginWithCustomIDRequest Req = new LoginWithCustomIDRequest()
        {
            CustomId = GameManager.DeviceCustomId
        };
        API.LoginWithCustomID(Req, OnLoginWithCustomIdResult);
    }

    /// <summary>
    /// On error the login step is marked done too, so loading still finishes, and a server error
    /// shows a notification.
    /// </summary>
    void OnLoginWithCustomIdResult(LoginResult result)
    {
        if (!result.isError)
        {
            // This is the ID that OnFacebookLoginResult compares the Facebook player ID against.
            Player.IdWithCustomId = int.Parse(result.PlayerID);
            GameLoadingProgressManager.ProgressStepIsDone("login");
            Player.OnLogin(result);
        }
        else
        {
            GameLoadingProgressManager.ProgressStepIsDone("login");
            Debug.LogWarning("LoginWithCustomId error = " + result.Error + ", retry after 1 second");
            ShowErrorNotification(result.Error);
        }
    }

}
