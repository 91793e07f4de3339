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
