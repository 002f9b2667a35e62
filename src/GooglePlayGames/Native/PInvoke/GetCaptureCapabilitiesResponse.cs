/*
 * Wraps a native capture-capabilities response handle from the Play Games C wrapper. It reads the
 * status and video capabilities through that handle and disposes of it with the native call when
 * released.
 */
using System;
using System.Runtime.InteropServices;
using GooglePlayGames.Native.Cwrapper;

namespace GooglePlayGames.Native.PInvoke
{
    class GetCaptureCapabilitiesResponse : BaseReferenceHolder
    {
        internal GetCaptureCapabilitiesResponse(IntPtr selfPointer)
            : base(selfPointer)
        {
        }

        protected override void CallDispose(HandleRef selfPointer)
        {
            Cwrapper.VideoManager.VideoManager_GetCaptureCapabilitiesResponse_Dispose(SelfPtr());
        }

        internal CommonErrorStatus.ResponseStatus GetStatus()
        {
            return Cwrapper.VideoManager.VideoManager_GetCaptureCapabilitiesResponse_GetStatus(
              SelfPtr());
        }

        internal bool RequestSucceeded()
        {
            // Response statuses greater than zero count as success.
            return GetStatus() > 0;
        }

        internal NativeVideoCapabilities GetData()
        {
            return NativeVideoCapabilities.FromPointer(
              Cwrapper.VideoManager.VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(
                SelfPtr()));
        }

        internal static GetCaptureCapabilitiesResponse FromPointer(IntPtr pointer)
        {
            // A zero pointer yields null instead of a wrapper, so callers must check the result.
            if (pointer.Equals(IntPtr.Zero))
            {
                return null;
            }

            return new GetCaptureCapabilitiesResponse(pointer);
        }
    }
}
