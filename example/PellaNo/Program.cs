using System;
using obrario;

namespace PellaNoExample
{
    // The PellaNo SDK as a game uses it: a log level with a listener, initialisation with a
    // global id listener, a readable error and the version strings.
    public static class Program
    {
        public static void Main()
        {
            Console.WriteLine(PellaNoSdk.GetVersionVerboseString());

            PellaNoSdk.setLogLevel(LogLevel.kLogLevelInfo, (level, tag, msg) =>
            {
                Console.WriteLine($"log [{(LogLevel)level}] {tag}: {msg}");
                return false;
            });

            // From here the native layer logs everything through its default logger (stderr).
            PellaNoSdk.enableDebugMode();

            PellaNoSdk.sdkInitialize(globalId => Console.WriteLine($"global id: {globalId}"));

            ErrorCode code = ErrorCode.kNoAvailableProduct;
            Console.WriteLine($"{code}: {PellaNoSdk.toHumanReadable(code)}");
            Console.WriteLine($"version {PellaNoSdk.GetVersionString()}");
        }
    }
}
