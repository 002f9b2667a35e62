// Stand-in for the Google Play Games plug-in's native layer: the reference holder, the video manager's
// capture-capabilities functions and a small native side that keeps the responses the host makes.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GooglePlayGames.Native.Cwrapper
{
    public static class CommonErrorStatus
    {
        /// <summary>Valid answers are positive, errors negative.</summary>
        public enum ResponseStatus { VALID = 1, ERROR_TIMEOUT = -5 }
    }

    public static class VideoManager
    {
        class Response
        {
            public CommonErrorStatus.ResponseStatus status;
            public IntPtr capabilities;
            public int disposed;
        }

        static readonly Dictionary<IntPtr, Response> responses = new Dictionary<IntPtr, Response>();
        static long next = 0x1000;

        /// <summary>Stand-in only: the native side makes a response and hands out its pointer.</summary>
        public static IntPtr MakeCaptureCapabilitiesResponse(CommonErrorStatus.ResponseStatus status, IntPtr capabilities)
        {
            var pointer = new IntPtr(next += 16);
            responses[pointer] = new Response { status = status, capabilities = capabilities };
            return pointer;
        }

        /// <summary>Stand-in only: how many times the native response was released.</summary>
        public static int DisposeCount(IntPtr response) => responses[response].disposed;

        public static void VideoManager_GetCaptureCapabilitiesResponse_Dispose(HandleRef self) => responses[self.Handle].disposed++;
        public static CommonErrorStatus.ResponseStatus VideoManager_GetCaptureCapabilitiesResponse_GetStatus(HandleRef self) => responses[self.Handle].status;
        public static IntPtr VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(HandleRef self) => responses[self.Handle].capabilities;
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    /// <summary>Holds a native pointer; Dispose releases it once.</summary>
    public abstract class BaseReferenceHolder : IDisposable
    {
        readonly HandleRef self;
        bool disposed;

        protected BaseReferenceHolder(IntPtr pointer) { self = new HandleRef(this, pointer); }
        public HandleRef SelfPtr() => self;
        protected abstract void CallDispose(HandleRef selfPointer);

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            CallDispose(self);
        }
    }

    public class NativeVideoCapabilities : BaseReferenceHolder
    {
        NativeVideoCapabilities(IntPtr pointer) : base(pointer) { }
        protected override void CallDispose(HandleRef selfPointer) { }
        public static NativeVideoCapabilities FromPointer(IntPtr pointer) => pointer == IntPtr.Zero ? null : new NativeVideoCapabilities(pointer);
    }
}
