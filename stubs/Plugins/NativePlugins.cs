// Stand-ins for two device plug-ins: the native dialog (MobileNativeMessage), which goes to
// EngineHost.Log, and the iOS haptic engine (iOSHapticController), which does nothing here.
using UnityEngine;

public class MobileNativeMessage
{
    public MobileNativeMessage(string title, string message) => EngineHost.Write($"native dialog: {title}: {message}");
}

public class iOSHapticController
{
    public static readonly iOSHapticController instance = new iOSHapticController();
    public void PrepareHapticEngine() { }
}
