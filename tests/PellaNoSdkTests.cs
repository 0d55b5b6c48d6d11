/*
 * Tests call PellaNoSdk's static methods and check what can be observed: which log lines reach a
 * listener at each level, that debug mode changes the native level, that initialization hands the
 * same id to every listener and prints to the console, and that each error code has its own text.
 * Log sets the level and listener together, and the other tests use it to reset the level between
 * steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using obrario;
using Xunit;

namespace Tests
{
    // The PellaNo SDK through PellaNoSdk, down to its native layer.
    public class PellaNoSdkTests
    {
        // The lines logged to the listener, each checked against the level.
        private static List<string> Log(LogLevel level)
        {
            List<string> lines = new List<string>();
            int highest = 0;
            PellaNoSdk.setLogLevel(level, (lineLevel, tag, msg) =>
            {
                // Each line is prefixed with its level's enum name, so the tests can match lines
                // by prefix, for example "kLogLevelInfo".
                lines.Add($"{(LogLevel)lineLevel} {msg}");
                highest = Math.Max(highest, lineLevel);
                return false;
            });
            // Only lines delivered before setLogLevel returns are checked; if any is above the
            // requested level, the collected lines become the failure message.
            Assert.True(highest <= (int)level, string.Join("\n", lines));
            return lines;
        }

        [Fact]
        public void ListenerGetsTheLinesAtOrBelowItsLevel()
        {
            Assert.Empty(Log(LogLevel.kLogLevelNone));
            List<string> info = Log(LogLevel.kLogLevelInfo);
            Assert.Contains(info, line => line.StartsWith("kLogLevelInfo"));
            List<string> all = Log(LogLevel.kLogLevelAll);
            Assert.Contains(all, line => line.StartsWith("kLogLevelDebug"));
            Assert.Contains(all, line => line.StartsWith("kLogLevelAll"));
        }

        [Fact]
        public void EnableDebugModeRaisesTheNativeLevelToAll()
        {
            // Setting None first means a later "(was All)" can only come from enableDebugMode.
            Log(LogLevel.kLogLevelNone);
            PellaNoSdk.enableDebugMode();
            Assert.Contains(Log(LogLevel.kLogLevelInfo), line => line.Contains("(was All)"));
        }

        [Fact]
        public void SdkInitializeHandsTheGlobalIdToItsListener()
        {
            string first = null, again = null;
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Only the first initialization's output is captured; the finally block restores the
            // console even if that call throws.
            Console.SetOut(output);
            try {
                PellaNoSdk.sdkInitialize(id => first = id);
            } finally {
                Console.SetOut(console);
            }
            PellaNoSdk.sdkInitialize(id => again = id);

            // This is a lowercase version-4 UUID.
            Assert.Matches("^[0-9a-f]{8}-[0-9a-f]{4}-4[0-9a-f]{3}-[89ab][0-9a-f]{3}-[0-9a-f]{12}$", first);
            Assert.Equal(first, again);
            Assert.Contains("AppEventTracker", output.ToString());
            Assert.Contains("Promotion", output.ToString());
            Assert.Contains("Vending", output.ToString());
        }

        [Fact]
        public void ToHumanReadableDescribesEachErrorCode()
        {
            HashSet<string> texts = new HashSet<string>();
            foreach (ErrorCode code in Enum.GetValues(typeof(ErrorCode))) {
                texts.Add(PellaNoSdk.toHumanReadable(code));
            }
            // There are as many distinct texts as enum values, so no two codes share a text.
            Assert.Equal(Enum.GetValues(typeof(ErrorCode)).Length, texts.Count);
            Assert.Contains("sdkInitialize", PellaNoSdk.toHumanReadable(ErrorCode.kUninitialized));
        }
    }
}
