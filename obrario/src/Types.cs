using System.Runtime.InteropServices;
using AOT;
using UnityEngine;

namespace obrario
{
    // Results of internal APIs which return an 'ErrorCode'. The values
    // match the native representation so they can be passed across the
    // pinvoke boundary as plain integers.
    public enum ErrorCode {
        /// <summary>
        /// These values are fixed by the native side and cross as plain ints. Never renumber or
        /// reorder them.
        /// </summary>
        kNoError = 0,
        kUninitialized = 1,
        kTargetNotReachable = 2,
        kCannotStartDownload = 3,
        kAliasAlreadyExists = 4,
        kDownloadActive = 5,
        kIdDoesNotExist = 6,
        kFullGameUnlocked = 7,
        kNoAvailableProduct = 8,
        kAlreadyDisplayed = 9
    };


    /// 'obrario.LevelType' defines some commonly used Level types/groupings 
    /// that might be used in the context of reporting Level Impression
    /// events.  User code does not otherwise need to pass a
    /// 'kLevelUnknown' value to the SDK. 
    public enum LevelType {
        kLevelStory = 0,
        kLevelBonus = 1,
        kLevelChallenge = 2,
        kLevelUnknown = 3 
    };


    /// 'obrario.LevelMoment' defines the timing of events applied to the 
    /// Impression level, i.e. whether the event happened before or
    /// after the corresponding Level event occurred.  In most cases the
    /// choice of 'moment` is arbitrary.  In the case of the 'LevelQuit'
    /// Impression however, it MUST be reported with a 'LevelMoment'
    /// of 'kLevelBefore`.
    public enum LevelMoment {
        /// <summary>
        /// No values are given, so these are 0 and 1 in this order.
        /// </summary>
        kLevelBefore,
        kLevelAfter
    }


    /// obrario.LevelDifficulty defines a set of simple level categorizations 
    /// as a part of the reporting event.
    public enum LevelDifficulty {
        kLevelEasy = 0,
        kLevelMedium = 1,
        kLevelHard = 2,
    }


    /// 'obrario.LogLevel` defined the generalized log levels which control the 
    /// type of information logged by the PellaNo SDK.
    // Supported "log levels".  Messages classified at the supplied levels
    // and below will be logged, i.e. levels "lower on this list" are "more
    // verbose."
    public enum LogLevel {
        /// <summary>
        /// setLogLevel casts this enum to int, so position is the native value (None = 0 … All =
        /// 6). Inserting or reordering entries shifts every level after it.
        /// </summary>
        kLogLevelNone,
        kLogLevelFatal,
        kLogLevelError,
        kLogLevelWarn,
        kLogLevelInfo,
        kLogLevelDebug,
        kLogLevelAll
    }

    // This is the data layout expected by the InAppListener callback methods.
    // We marshal the incoming native structure into this more pleasant C#
    // friendly struct..
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct InAppPurchaseProduct
    {
        /// <summary>
        /// With Sequential layout and Pack = 1, field order and types must match the native
        /// structure exactly, with no padding. Reordering or inserting a field corrupts every field
        /// after it.
        /// </summary>
        public string id;
        public string title;
        public string description;
        public double price;
        public string localizedPrice;
        public string currencySymbol;
        public string currencyCode;
        /// <summary>
        /// I1 makes each bool a single byte, not the default four-byte marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool isPurchased;
        [MarshalAs(UnmanagedType.I1)] 
        public bool isSubscription;
    }
}
