/*
 * A single box client stays occupied for the whole queue. Place time scale multipliers are zeroed,
 * and each Queue entry adds reset, box order, box payoff and eat steps, all drawing from one
 * shared order enumerator.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class DeliveryBoxQueue : ClientQueue
    {
        protected override int GetClientCount()
        {
            return 1;
        }

        protected override List<ClientPlace.State> GetClientPlaceStatesOrder()
        {
            foreach (var place in ClientPlases)
                place.timeScaleMultiplyer = 0;

            List<ClientPlace.State> result = new List<ClientPlace.State>(50);

            result.Add(new ClientPlace.Occupied());
            var iter = GetOrderEnumerator(Queue, MenuResourses);

            for (int i = 0; i < Queue.Count; i++)
            {
                result.Add(new ClientPlace.NotEndLevelReset());
                result.Add(new ClientPlace.ShowOrderBox(iter, WorkerType.CLICK));
                result.Add(new ClientPlace.PayoffBox(isBonus));
                result.Add(new ClientPlace.Eat());
            }

            return result;
        }
    }
}
