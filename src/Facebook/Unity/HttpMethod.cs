namespace Facebook.Unity {

    /// <summary>
    /// Represents Http request methods for the graph api.
    /// </summary>
    public enum HttpMethod {

        /// <summary>
        /// Http GET Method.
        /// </summary>
        GET,

        /// <summary>
        /// Http POST Method.
        /// </summary>
        POST,

        /// <summary>
        /// Http DELETE Method.
        /// </summary>
        DELETE,
    }

}
