// Stand-in for the PellaNo SDK's AppEventTracker: the analytics service, not rebuilt here.
// It only comes up; no event leaves the game.
using UnityEngine;

namespace obrario
{
    public static class AppEventTracker
    {
        public static void initialize()
        {
            Debug.Log("AppEventTracker: initialized, events are not sent");
        }
    }
}
