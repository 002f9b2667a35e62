// Stand-in for the Unity Ads service: an ad is ready once the service is initialised, and a shown ad is
// watched to the end. Every show goes to EngineHost.Log.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Stand-in only: the network gives no ad.</summary>
        public static bool NoFill;
        /// <summary>Stand-in only: the viewer skips the ad.</summary>
        public static bool ViewerSkips;

        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId) => isInitialized = true;
        public static bool IsReady() => IsReady("video");
        public static bool IsReady(string placementId) => isInitialized && !NoFill;
        public static void Show() => Show("video", null);

        public static void Show(string placementId, ShowOptions options)
        {
            if (!IsReady(placementId))
            {
                options?.resultCallback?.Invoke(ShowResult.Failed);
                return;
            }
            EngineHost.Write("ad shown: Unity " + placementId);
            options?.resultCallback?.Invoke(ViewerSkips ? ShowResult.Skipped : ShowResult.Finished);
        }

        internal static void Reset() => NoFill = ViewerSkips = isInitialized = false;
    }
}
