// Stand-in for Unity's UnityEngine.Application: the game's folders and Quit. The data folder is the
// app's own folder unless the driver points it elsewhere; saved data goes to a folder named for the
// product under the user's local application data, or where the driver points it.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string dataFolder, persistentFolder;
        internal static bool quit;

        public static string productName
        {
            get { return "Program"; }
        }

        public static string dataPath
        {
            get { return dataFolder ?? AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static string persistentDataPath
        {
            get
            {
                return persistentFolder ?? Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName);
            }
        }

        // The player stops: every script gets OnApplicationQuit, and no further frame runs.
        public static void Quit()
        {
            if (quit)
            {
                return;
            }
            Engine.Broadcast("OnApplicationQuit");
            quit = true;
        }
    }
}
