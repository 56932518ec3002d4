/*
 * Event data for an ad that failed to load, carrying the reason in Message.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public AdFailedToLoadEventArgs() {}
        public string Message { get; set; }
    }
}
