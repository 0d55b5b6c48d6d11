/*
 * Client queue that handles a single order per client. It resets, waits for and occupies a client,
 * and shows one order. It then runs two Eat(-0.5f) steps around a photo order, a hero payoff
 * without bonus, and frees the place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace game
{
    public class PhotoClientQueue : ClientQueue
    {
        protected override List<ClientPlace.State> GetClientPlaceStatesOrder()
        {
            const int capacity = 50;
            var order = new List<ClientPlace.State>(capacity);

            order.Add(new ClientPlace.Reset());
            // Sorting on fresh Guids shuffles AnimationSets into a random order.
            order.Add(new ClientPlace.AddAndWaitClient(AnimationSets.OrderBy(a=>Guid.NewGuid()).GetEnumerator()));
            order.Add(new ClientPlace.Occupied());

            // Only one ShowOrder is built regardless of Queue's size, which makes nine states in
            // all.
            var all_orders = GetOrderEnumerator(Queue, MenuResourses);
            order.Add(new ClientPlace.ShowOrder(all_orders, WorkerType.CLICK));
            order.Add(new ClientPlace.Eat(-0.5f));
            order.Add(new ClientPlace.ShowPhotoOrder());
            order.Add(new ClientPlace.Eat(-0.5f));
            order.Add(new ClientPlace.HeroPayoff(false, WorkerType.CLICK));
            order.Add(new ClientPlace.Free());
            return order;
        }
    }
}
