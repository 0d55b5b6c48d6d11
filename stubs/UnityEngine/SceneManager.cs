// Stand-in for Unity's UnityEngine.SceneManagement: scenes are not files here but builders that the
// host registers by name (EngineDriver.RegisterScene). Loading, as in Unity, happens at the start of
// the next frame: the objects not kept by DontDestroyOnLoad go, the builder makes the new content,
// and sceneLoaded is raised. An async load reports progress up to 0.9 and waits for
// allowSceneActivation before it loads.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        const int AsyncLoadFrames = 3;

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static string activeScene = "";

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene(activeScene);
        }

        public static void LoadScene(string sceneName)
        {
            AsyncOperation op = LoadSceneAsync(sceneName);
            if (op != null)
            {
                op.progress = 0.9f;
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation { sceneName = sceneName };
            loads.Add(op);
            return op;
        }

        // Each frame: a pending load moves on; one that is ready and allowed replaces the scene.
        internal static void Update()
        {
            foreach (AsyncOperation op in loads.ToArray())
            {
                if (op.progress < 0.9f)
                {
                    // Unlike Unity, where progress follows the real loading, this takes fixed
                    // steps of 0.3: 0.3, 0.6, 0.9, and the load happens on the next Update at the
                    // earliest.
                    op.progress = Math.Min(0.9f, op.progress + 0.9f / AsyncLoadFrames);
                }
                else if (op.allowSceneActivation)
                {
                    loads.Remove(op);
                    Load(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        internal static void Load(string sceneName)
        {
            Engine.DestroyScene(false);
            activeScene = sceneName;
            builders[sceneName]();
            sceneLoaded?.Invoke(new Scene(sceneName), LoadSceneMode.Single);
        }

        internal static void Register(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        // The registered builders stay.
        internal static void Reset()
        {
            loads.Clear();
            activeScene = "";
            sceneLoaded = null;
        }
    }
}
