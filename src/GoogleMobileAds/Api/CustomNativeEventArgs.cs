using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event args for the OnCustomNativeTemplateAdLoaded event handler.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// The loaded custom native template ad passed to the handler.
        /// </summary>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
