using System.Collections.Generic;

namespace GoogleMobileAds.Api.Mediation
{
    /// <summary>
    /// The base class for all Google Mobile Ads mediation network extras. This class implements the
    /// builder pattern used for client side ad request parameters.
    /// </summary>
    public abstract class MediationExtras
    {
        /// <summary>
        /// Gets the Android mediation extra builder class name.
        /// </summary>
        /// <returns>The Android mediation extra builder class name.</returns>
        public abstract string AndroidMediationExtraBuilderClassName { get; }

        /// <summary>
        /// Gets the iOS mediation extra builder class name.
        /// </summary>
        /// <returns>The iOS mediation extra builder class name.</returns>
        public abstract string IOSMediationExtraBuilderClassName { get; }

        /// <summary>
        /// Constructor for MediationExtras. This should only be instantiated by derived classes.
        /// </summary>
        protected MediationExtras()
        {
        }

        /// <summary>
        /// Gets the extras.
        /// </summary>
        /// <value>The extras.</value>
        public Dictionary<string, string> Extras { get; protected set; }
    }
}
