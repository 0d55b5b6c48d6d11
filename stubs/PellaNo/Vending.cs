// Stand-in for the PellaNo SDK's Vending: the in-app billing service, not rebuilt here.
// It comes up unpaid: no purchase is possible, so nothing is ever bought.
using UnityEngine;

namespace obrario
{
    public static class Vending
    {
        public static void initialize()
        {
            Debug.Log("Vending: initialized, unpaid (no purchase possible)");
        }
    }
}
