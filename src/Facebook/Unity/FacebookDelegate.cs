namespace Facebook.Unity {

    /// <summary>
    /// Delegate that will be called when Unity is hidden/activated by the Facebook SDK.
    /// </summary>
    /// <param name="isUnityShown">True when you need to hide game audio and pause gameplay.</param>
    public delegate void HideUnityDelegate(bool isUnityShown);

    /// <summary>
    /// Delegate that will be called upon a Facebook request completing.
    /// </summary>
    /// <param name="result">Result of the call.</param>
    /// <typeparam name="T">Expecting <c>ILoginResult</c> for login.  <c>IShareResult</c> for share.  <c>IAccessTokenRefreshResult</c> for
    /// `FB.LogInWithReadPermissions` and <c>IGraphResult</c> for api requests.</typeparam>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
