// Stand-in for Unity's UnityEngine.Time: the clock the engine driver advances each frame.
// Scaled time (deltaTime, time) stops while timeScale is 0; unscaled time goes on. FixedUpdate
// runs once a frame here.
namespace UnityEngine
{
    public static class Time
    {
        internal static double exactTime, exactUnscaledTime;
        static float frameDelta, scaledDelta;

        public static float timeScale = 1f;

        public static float deltaTime { get { return scaledDelta; } }
        public static float unscaledDeltaTime { get { return frameDelta; } }
        public static float time { get { return (float)exactTime; } }
        public static float unscaledTime { get { return (float)exactUnscaledTime; } }

        internal static void Advance(float dt)
        {
            frameDelta = dt;
            // Unity caps deltaTime at maximumDeltaTime; this stub does not.
            scaledDelta = dt * timeScale;
            exactTime += scaledDelta;
            exactUnscaledTime += dt;
        }

        internal static void Reset()
        {
            exactTime = exactUnscaledTime = 0;
            frameDelta = scaledDelta = 0;
            timeScale = 1f;
        }
    }
}
