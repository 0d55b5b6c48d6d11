using System;
using System.Runtime.InteropServices;
using AOT;
using UnityEngine;

namespace obrario
{
    /// <summary>
    /// Static facade over native functions linked into the app itself, which is what the
    /// "__Internal" library name means. Native code can only call back into static methods marked
    /// MonoPInvokeCallback, so each user delegate is kept in a static field and reached through a
    /// static trampoline.
    /// </summary>
    public static class PellaNoSdk
    {
        // The Logger Listener provided to the plugin
        // These parameters define the signature that needs to be implemented by the user
        public delegate bool LoggerListener(
            int logLevel, 
            [MarshalAs(UnmanagedType.LPStr)] string tag, 
            [MarshalAs(UnmanagedType.LPStr)] string msg
        );

        // Internally used to allow pinvoke interaction
        private delegate bool CLoggerListener(
            int logLevel, 
            [MarshalAs(UnmanagedType.LPStr)] string tag, 
            [MarshalAs(UnmanagedType.LPStr)] string msg
        );

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PellaNoSdk_setLogLevel(
            int logLevel,
            LoggerListener listener
        );

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PellaNoSdk_enableLogLevel();

        // A Global Id Listener that is called when the globalId has changed or
        // becomes available.
        public delegate void GlobalIdListener(
            [MarshalAs(UnmanagedType.LPStr)] string globalId
        );

        // Internally used to allow pinvoke interaction
        private delegate void CGlobalIdListener(
            [MarshalAs(UnmanagedType.LPStr)] string globalId,
            // Unused internally
            IntPtr param
        );

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PellaNoSdk_setGlobalIdListener(
            CGlobalIdListener listener,
            // Unused internally
            IntPtr param
        );

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern string Types_toHumanReadable(int errorCode);

        // Stores the Logger Listener.
        // Keeping this allows a static variable to hold a delegate reference.
        private static LoggerListener _externalLoggerListener = null;

        // The MonoPInvokeCallback will allow this delegate to be called from
        // native code. Since we want the function we pass to the native layer
        // to reference our Logger Listener, a static layer between is needed.
        [MonoPInvokeCallback(typeof(CLoggerListener))]
        [return: MarshalAs(UnmanagedType.I1)]
        private static bool _internalLoggerListener(
            int logLevel,
            [MarshalAs(UnmanagedType.LPStr)] string tag, 
            [MarshalAs(UnmanagedType.LPStr)] string msg
        )
        {
            // With no listener set, every message gets true as its answer. The I1 return attribute
            // marshals the bool as a single byte.
            return null == _externalLoggerListener ||
                   _externalLoggerListener(logLevel, tag, msg);
        }

        // Stores the Global Id Listener.
        // Keeping this allows a static variable to hold a delegate reference.
        private static GlobalIdListener _externalGlobalIdListener = null;
 
        // The MonoPInvokeCallback will allow this delegate to be called from
        // native code. Since we want the function we pass to the native layer
        // to reference our Global Id Listener, a static layer between is needed.
        [MonoPInvokeCallback(typeof(CGlobalIdListener))]
        private static void _internalGlobalIdListener(
            [MarshalAs(UnmanagedType.LPStr)] string globalId,
            // Unused internally
            IntPtr param
        )
        {
            // This guards against a callback that arrives while no listener is stored.
            if (null != _externalGlobalIdListener) {
                _externalGlobalIdListener(globalId);
            }
        }
        

        // This is a simple wrapper around the initialize function in
        // the sdk layer. This will enable the PellaNoSdk.
        // The parameter is an optional global id listener.
        public static void sdkInitialize(GlobalIdListener listener)
        {
            // This runs before the initialize calls so the listener is already in place while they
            // run. A null listener registers nothing and leaves any earlier listener as it was.
            if (null != listener) {
                setGlobalIdListener(listener);
            }
            AppEventTracker.initialize();
            Promotion.initialize();
            Vending.initialize();
        }

        // Allows the logLevel, and the logger listener to be updated.  The
        // logger listener can be set to null to leave the default listener.
        public static void setLogLevel(LogLevel logLevel = LogLevel.kLogLevelNone,
                                       LoggerListener listener = null)

        {
            // Save so our tricky pinvoke logic has access.
            _externalLoggerListener = listener;
            // Every call replaces the stored listener. With null, the trampoline is still
            // registered and returns true for every message.
            PellaNoSdk_setLogLevel((int)logLevel, _internalLoggerListener);
        }

        // Allows a descriptive message to be provided for a given error code.
        public static string toHumanReadable(ErrorCode errorCode)
        {
            // The enum is passed as its integer value, which the native side expects.
            return Types_toHumanReadable((int)errorCode);
        }

        // Adds a listener for the "global id" event.
        public static void setGlobalIdListener(GlobalIdListener listener)
        {
            _externalGlobalIdListener = listener;
            // This replaces any earlier listener. Setting null makes the native callback a no-op
            // rather than removing it. IntPtr.Zero is passed because the param is never read.
            PellaNoSdk_setGlobalIdListener(_internalGlobalIdListener, IntPtr.Zero);
        }

        // Enable logging so that we can help debug issues.
        public static void enableDebugMode()
        {
            PellaNoSdk_enableLogLevel();
        }

        // The version of the sdk.
        public static int VersionMajor = 3;
        public static int VersionMinor = 6;
        public static int VersionPatch = 5;
        public static int VersionBuild = 8;

        public static string GetVersionString()
        {
            // The build number is left out here, so this gives "3.6.5" while the verbose form
            // gives "PellaNo SDK v3.6.5 (build 8)".
            return ($"{VersionMajor}.{VersionMinor}.{VersionPatch}");
        }

        public static string GetVersionVerboseString()
        {
            return ($"PellaNo SDK v{VersionMajor}.{VersionMinor}.{VersionPatch} (build {VersionBuild})");
        }
    }
}
