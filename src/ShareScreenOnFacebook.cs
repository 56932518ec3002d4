/*
 * Shares a screenshot to Facebook through SocialsManager when the user is logged in there;
 * otherwise it shows a dialog asking them to sign in first. The success and failure handlers are
 * added just before the share, and each handler removes both, so a finished attempt leaves none
 * behind. On failure a confirm dialog offers a retry, which calls the share method again and
 * re-adds the handlers.
 */
using UnityEngine;
using UnityModules.Network;
using UnityModules.Services;
public class ShareScreenOnFacebook : MonoBehaviour
{

	public static void ShareScreenShotOnFacebook()
	{
        if (SocialsManager.IsLoggedIn(PlatformType.Facebook))
        {
            SocialsManager.OnShareScreenshotSuccess += OnShareScreenshotSuccess;
            SocialsManager.OnShareScreenshotFailed += OnShareScreenshotFailed;
            Debug.Log("Let us share on facebook");
            SocialsManager.ShareScreenshot(PlatformType.Facebook);
        }
        else
        {
            Dialogs.InfoDialog.SetText(DictionaryManager.Get("share_screen_on_facebook_sign_first"))
                .SetHeader(DictionaryManager.Get("share_screen_on_facebook")).Show();
        }
	}
    private static void OnShareScreenshotFailed(PlatformType Type, string message)
    {
        Debug.Log("OnShareScreenshotFailed message:" + message);
        // Both handlers are removed here, so only one result is handled for each share attempt.
        SocialsManager.OnShareScreenshotSuccess -= OnShareScreenshotSuccess;
        SocialsManager.OnShareScreenshotFailed -= OnShareScreenshotFailed;
        Dialogs.ConfirmDialog.SetText(DictionaryManager.Get("share_screen_on_facebook_failed"))
            .SetHeader(DictionaryManager.Get("share_screen_on_facebook"))
            .OnAccepted(ShareScreenShotOnFacebook)
            .SetOKButtonText(DictionaryManager.Get("retry"))
            .Show();
    }

    private static void OnShareScreenshotSuccess(PlatformType Type)
    {
        Debug.Log("OnShareScreenshotSuccess");
        SocialsManager.OnShareScreenshotSuccess -= OnShareScreenshotSuccess;
        SocialsManager.OnShareScreenshotFailed -= OnShareScreenshotFailed;
        Dialogs.Notification.SetText(DictionaryManager.Get("share_screen_on_facebook_success"))
            .Show();
    }
}
