namespace Facebook.Unity {

    using System.Collections.Generic;

    /// <summary>
    /// Interface for results from app request calls.
    /// </summary>
    public interface IAppRequestResult : IResult {

        /// <summary>
        /// Gets the request identifier.
        /// </summary>
        /// <value>The request identifier.</value>
        string RequestID { get; }

        /// <summary>
        /// Gets a list of the recipients.
        /// </summary>
        /// <value>The recipients.</value>
        IEnumerable<string> To { get; }
    }

}
