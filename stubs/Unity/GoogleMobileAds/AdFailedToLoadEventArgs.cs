// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api), its own event data for a
// failed ad load; the rest of the stand-in is in GoogleMobileAds.cs.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event data holding a message text, which is set by whoever raises the event.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
