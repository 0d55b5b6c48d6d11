// Stand-in for the PellaNo SDK's Promotion: the ad and cross-promotion service, not rebuilt here.
// It only comes up; no ad is shown.
using UnityEngine;

namespace obrario
{
    public static class Promotion
    {
        public static void initialize()
        {
            Debug.Log("Promotion: initialized, no ads to show");
        }
    }
}
