/*
 * Draws one button that logs an achievement-unlocked app event with a description parameter, then
 * writes a log line that names where results may show up.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    class AppEvents : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Log FB App Event"))
            {
                this.Status = "Logged FB.AppEvent";
                FB.LogAppEvent("fb_mobile_achievement_unlocked", parameters:
                    new Dictionary<string, object>
                    {
                        {"fb_description", "Clicked 'Log AppEvent' button"},
                    });

                // The log line is built from the current FB.AppId.
                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
    }
}
