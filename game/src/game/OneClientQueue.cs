/*
 * Client queue with a single place. Its state sequence waits for and occupies a client, repeats a
 * reset, order, payoff and eat group once per Queue entry, then takes the dish off and frees the
 * place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Scripting;
using Random = System.Random;

namespace game
{
    public class OneClientQueue : ClientQueue
    {
        protected override int GetClientCount()
        {
            return 1;
        }

        protected override List<ClientPlace.State> GetClientPlaceStatesOrder()
        {
            const int capacity = 50;
            var order = new List<ClientPlace.State>(capacity);
            // Sorting on fresh Guids shuffles AnimationSets into a random order.
            order.Add(new ClientPlace.AddAndWaitClient(AnimationSets.OrderBy(a=>Guid.NewGuid()).GetEnumerator()));
            order.Add(new ClientPlace.Occupied());

            var all_orders = GetOrderEnumerator(Queue, MenuResourses);
            // The list ends up with 2 + 4·Queue.Count + 2 states, e.g. 16 for three entries;
            // capacity 50 is only the starting size. The same all_orders object is passed to every
            // ShowOrder.
            for (int i = 0; i < Queue.Count; ++i)
            {
                order.Add(new ClientPlace.NotEndLevelReset());
                order.Add(new ClientPlace.ShowOrder(all_orders, WorkerType.CLICK));
                order.Add(new ClientPlace.Payoff(isBonus));
                order.Add(new ClientPlace.Eat());
            }
            order.Add(new ClientPlace.GetDishOff());
            order.Add(new ClientPlace.Free());
            return order;
        }
    }
}
