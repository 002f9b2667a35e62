namespace Facebook.Unity {

    using System.Collections.Generic;

    /// <summary>
    /// Interface for App Link Resolver results.
    /// </summary>
    public interface IAppLinkResult : IResult {

        /// <summary>
        /// Gets the URL.
        /// </summary>
        /// <value>
        /// The link target URL used to open the current app.
        /// </value>
        string Url { get; }

        /// <summary>
        /// Gets the target URL.
        /// </summary>
        /// <value>
        /// Optional. The target URL, if provided in a "al_applink_data" element. If a target URL is not provided,
        /// the app developer should expect to retrieve the App Link via <see cref="IAppLinkResult.Url"/>.
        /// </value>
        string TargetUrl { get; }

        /// <summary>
        /// Gets the ref.
        /// </summary>
        ///  <value>
        /// Optional. The referral data, if provided in a "al_applink_data" element.
        /// </value>
        string Ref { get; }

        /// <summary>
        /// Gets the extras.
        /// </summary>
        /// <value>
        /// Optional. App Link data populated from any other key present in a "al_applink_data" element.
        /// </value>
        IDictionary<string, object> Extras { get; }
    }

}
