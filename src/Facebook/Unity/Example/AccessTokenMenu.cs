/*
 * Draws one button that asks the mobile SDK to refresh the current access token, with the reply
 * going to HandleResult.
 */
using UnityEngine;

namespace Facebook.Unity.Example
{
    class AccessTokenMenu : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Refresh Access Token"))
            {
                FB.Mobile.RefreshCurrentAccessToken(this.HandleResult);
            }
        }
    }
}
