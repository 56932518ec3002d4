/*
 * Offers a button to get the app link and a second button, on mobile only, to fetch deferred app
 * link data.
 */
using UnityEngine;

namespace Facebook.Unity.Example
{
    class AppLinks : MenuBase
    {
        protected override void GetGui()
        {
            // app link
            if (Button("Get App Link"))
            {
                FB.GetAppLink(this.HandleResult);
            }

            // IsMobile is tested first, so off mobile the second button is never drawn.
            if (Constants.IsMobile && Button("Fetch Deferred App Link"))
            {
                FB.Mobile.FetchDeferredAppLinkData(this.HandleResult);
            }
        }
    }
}
