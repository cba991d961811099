namespace GoogleMobileAds.Api 
{
    using System;

    // Event args for the event where an ad fails to load.
    public class AdFailedToLoadEventArgs : EventArgs 
    {
        /// <summary>
        /// Null unless the code raising the event sets it.
        /// </summary>
        public string Message { get; set; }
    }
}
