// Stand-in for Unity Analytics: each custom event goes to EngineHost.Log.
namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName) => EngineHost.Write("analytics event: " + customEventName);
    }
}
