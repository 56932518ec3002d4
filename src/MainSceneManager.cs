/*
 * Drives the main menu scene. It starts background music and shows the logo for the current
 * language. It offers information, sharing, Facebook login and an exit confirmation, and has
 * dialog test hooks. Handlers on the static SocialsManager and BackButtonPress events are
 * subscribed just before the action they wait for. Each success, failure or cancel handler removes
 * them again, and OnDestroy does the same. Results appear through the shared chain-style Dialogs
 * API, which offers a retry on failure.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityModules;
using UnityModules.Network;

public class MainSceneManager : BaseSceneManager {


    public AudioClip MainSceneClip;
    /// <summary>
    /// Static, so the value outlives the scene; OnDestroy sets it to false once this scene has been
    /// left the first time.
    /// </summary>
    public static bool IsFirstVisit = true;
    public GameObject FacebookButton;
    public GameObject Information;
    public Text InformationText;
    public GameObject LogosWrapper;
    
    public void TestNotifiction()
    {
        Dialogs.Notification.SetText(DictionaryManager.Get("test_message"))
            .SetDuration(5)
            .Show();
    }
    /// <summary>
    /// Closing or accepting the test dialogs opens the test breaking-news message.
    /// </summary>
    public void TestInfoDialog()
    {
        Dialogs.InfoDialog.SetText(DictionaryManager.Get("test_message"))
            .SetHeader(DictionaryManager.Get("test"))
            .OnClosed(TestBreakingNewsDialog)
            .Show();
    }

    public void TestConfirmDialog()
    {
        Dialogs.ConfirmDialog.SetText(DictionaryManager.Get("test_message"))
            .SetHeader(DictionaryManager.Get("test"))
            .OnAccepted(TestBreakingNewsDialog)
            .Show();
    }

    public void ClickedOnInfo()
    {
        // Line breaking, done only for Arabic, runs before Localize shapes the text.
        InformationText.text = GameManager.Localize(GameManager.SplitIntoLinesIfNeeded(
        DictionaryManager.Get("game_info"), 45
        ));
        Dialogs.EmptyDialog.AddChild(Information)
            .Show();
    }

    public void ClickedOnShare()
    {
        if (SocialsManager.IsLoggedIn(PlatformType.Facebook))
        {
            // Handlers are added for this one invitation, and whichever outcome arrives first
            // removes both.
            SocialsManager.OnInvitationSuccess += OnInvitationSuccess;
            SocialsManager.OnInvitationFailed += OnInvitationFailed;
            SocialsManager.Invite(PlatformType.Facebook, GameManager.Localize(DictionaryManager.Get("invitation_text")),
               GameManager.Localize(DictionaryManager.Get("pick_a_choice")));
        } else
        {
            // Without a Facebook login, the share button opens the page URL from the dictionary
            // instead.
            GameManager.OpenURL(DictionaryManager.Get("facebook_page_url"));
        }
        
    }

    void OnInvitationFailed(PlatformType Type, string message)
    {
        SocialsManager.OnInvitationSuccess -= OnInvitationSuccess;
        SocialsManager.OnInvitationFailed -= OnInvitationFailed;
        // Retry reruns ClickedOnShare, which subscribes again, so the handlers just removed are
        // not duplicated.
        Dialogs.ConfirmDialog.SetText(DictionaryManager.Get("invitation_failed"))
                    .SetHeader(DictionaryManager.Get("error"))
                    .SetOKButtonText(DictionaryManager.Get("retry"))
                    .OnAccepted(ClickedOnShare)
                    .Show();
    }

    void OnInvitationSuccess(PlatformType Type, string RequestId, List<string> Recipients)
    {
        SocialsManager.OnInvitationSuccess -= OnInvitationSuccess;
        SocialsManager.OnInvitationFailed -= OnInvitationFailed;

        Dialogs.Notification.SetText(
            DictionaryManager.Get("invitation_done")
        ).SetDuration(10)
            .Show();
    }

    public void TestBreakingNewsDialog()
    {
        BreakingNewsManager.Run("test");
    }

    void OnMessageShown(BreakingNewsMessage Message)
    {
        Debug.Log(Message.Channel.Title);
    }

    public void TestEmptyDialog(GameObject Child)
    {
        Dialogs.EmptyDialog.AddChild(Child)
            .Show();
    }

    public void Awake()
    {

        if (GameManager.Instance)
        {
            // If GameManager exists, its background audio item must have been set before this
            // scene wakes.
            GameManager.Instance.BackgroundAudioSourceItem.Play();
        }
        BackButtonPress.OnBackPress += ShowExitConfirmationMessage;
    }

    void ShowExitConfirmationMessage()
    {
        // Unsubscribes while the dialog is open so a second back press does not stack another
        // dialog; the close handler subscribes again.
        BackButtonPress.OnBackPress -= ShowExitConfirmationMessage;
        Dialogs.ConfirmDialog.SetText(DictionaryManager.Get("exit_confirmation"))
            .SetHeader(DictionaryManager.Get("exit"))
            .OnAccepted(Exit)
            .OnClosed(delegate ()
            {
                BackButtonPress.OnBackPress += ShowExitConfirmationMessage;
            })
            .Show();
    }

    void Exit()
    {
        Application.Quit();
    }

    public void Start () {
        ShowOrHideFacebookButton();
        if (AudioSourcesManager.Instance)
        {
            AudioSourcesManager.Instance.PlayMusic(MainSceneClip, 0.3f, false);
        }

		for (int i = 0; i < LogosWrapper.transform.childCount; i++) {
			Transform child = LogosWrapper.transform.GetChild (i);
			// Each child of LogosWrapper is named after a language value, and only the one
			// matching the current language stays active.
			if (child.name == DictionaryManager.CurrentLang.ToString ()) {
				child.gameObject.SetActive (true);
			} else {
				child.gameObject.SetActive (false);
			}
		}


	}

    private void OnDestroy()
    {
        IsFirstVisit = false;
        SocialsManager.OnLoginSuccess -= OnFacebookLogin;
        SocialsManager.OnLoginCancelled -= OnFacebookLoginCancelled;
        SocialsManager.OnLoginFailed -= OnFacebookLoginFailed;
        // Detaches any handlers still attached if the scene closes mid-login or with the exit
        // dialog open, since the static events would otherwise keep calling this destroyed
        // component.
        BackButtonPress.OnBackPress -= ShowExitConfirmationMessage;
    }

    public void LoginWithFacebook()
    {
        // Shows the shared loading overlay, then subscribes for exactly one login outcome.
        PermanentObjects.Instance.Loading.SetActive(true);
        SocialsManager.OnLoginSuccess += OnFacebookLogin;
        SocialsManager.OnLoginCancelled += OnFacebookLoginCancelled;
        SocialsManager.OnLoginFailed += OnFacebookLoginFailed;
        SocialsManager.Login(PlatformType.Facebook);
    }

    void OnFacebookLogin(PlatformType Type, SocialProfile Profile)
    {
        // Hides the login button now that the platform reports a login.
        ShowOrHideFacebookButton();

        SocialsManager.OnLoginSuccess -= OnFacebookLogin;
        SocialsManager.OnLoginCancelled -= OnFacebookLoginCancelled;
        SocialsManager.OnLoginFailed -= OnFacebookLoginFailed;

        Dialogs.Notification.SetText(DictionaryManager.Get("facebook_login_success"))
            .Show();
    }

    void ShowOrHideFacebookButton()
    {
        if (SocialsManager.IsLoggedIn(PlatformType.Facebook))
        {
            FacebookButton.SetActive(false);
        } else
        {
            FacebookButton.SetActive(true);
        }
    }

    void OnFacebookLoginFailed(PlatformType Type, string message)
    {
        // Handlers come off before the retry dialog, so the retry's own LoginWithFacebook call
        // adds one fresh set.
        SocialsManager.OnLoginSuccess -= OnFacebookLogin;
        SocialsManager.OnLoginCancelled -= OnFacebookLoginCancelled;
        SocialsManager.OnLoginFailed -= OnFacebookLoginFailed;

        PermanentObjects.Instance.Loading.SetActive(false);

        Debug.Log("OnFacebookLoginFailed: " + message);
        Dialogs.ConfirmDialog.SetText(DictionaryManager.Get("facebook_login_failed"))
            .SetHeader(DictionaryManager.Get("facebook_login"))
            .OnAccepted(LoginWithFacebook)
            .SetOKButtonText(DictionaryManager.Get("retry"))
            .Show();
    }

    void OnFacebookLoginCancelled(PlatformType Type)
    {
        SocialsManager.OnLoginSuccess -= OnFacebookLogin;
        SocialsManager.OnLoginCancelled -= OnFacebookLoginCancelled;
        SocialsManager.OnLoginFailed -= OnFacebookLoginFailed;


        PermanentObjects.Instance.Loading.SetActive(false);

        Debug.Log("OnFacebookLoginCancelled");
        // Cancel is treated like failure, with the same message and a retry that starts the login
        // over.
        Dialogs.ConfirmDialog.SetText(DictionaryManager.Get("facebook_login_failed"))
            .SetHeader(DictionaryManager.Get("facebook_login"))
            .OnAccepted(LoginWithFacebook)
            .SetOKButtonText(DictionaryManager.Get("retry"))
            .Show();
    }
}
