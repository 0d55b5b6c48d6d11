/*
 * Client queue for the tutorial. It runs the same reset, seat, order, eat, payoff and free
 * sequence as the other queues, with TutorialMoover states inserted between the steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

namespace game
{
    public class TutorialClientQueue : ClientQueue
    {
        protected override List<ClientPlace.State> GetClientPlaceStatesOrder()
        {
            const int capacity = 50;
            var order = new List<ClientPlace.State>(capacity);
            order.Add(new ClientPlace.Reset());
            order.Add(new ClientPlace.TutorialMoover());
            // Sorting on fresh Guids shuffles AnimationSets into a random order.
            order.Add(new ClientPlace.AddAndWaitClient(AnimationSets.OrderBy(a=>Guid.NewGuid()).GetEnumerator()));
            order.Add(new ClientPlace.Occupied());
            // Six TutorialMoover steps follow Occupied, seven follow ShowOrder, one follows Eat
            // and two follow HeroPayoff. Together with the one after Reset, that makes 17 of the
            // 24 states, each a separate instance.
            order.Add(new ClientPlace.TutorialMoover());
            order.Add(new ClientPlace.TutorialMoover());
            order.Add(new ClientPlace.TutorialMoover());
            order.Add(new ClientPlace.TutorialMoover());
            order.Add(new ClientPlace.TutorialMoover());
            order.Add(new ClientPlace.TutorialMoover());

            // Only one order is shown, regardless of Queue's size.
            var all_orders = GetOrderEnumerator(Queue, MenuResourses);
            order.Add(new ClientPlace.ShowOrder(all_orders, WorkerType.CLICK));
            order.Add(new ClientPlace.TutorialMoover());
            order.Add(new ClientPlace.TutorialMoover());
            order.Add(new ClientPlace.TutorialMoover());
            order.Add(new ClientPlace.TutorialMoover());
            order.Add(new ClientPlace.TutorialMoover());
            order.Add(new ClientPlace.TutorialMoover());
            order.Add(new ClientPlace.TutorialMoover());
            
            order.Add(new ClientPlace.Eat());
            order.Add(new ClientPlace.TutorialMoover());
            // The payoff uses the inherited isBonus, whereas PhotoClientQueue passes false.
            order.Add(new ClientPlace.HeroPayoff(isBonus, WorkerType.CLICK));
            order.Add(new ClientPlace.TutorialMoover());
            order.Add(new ClientPlace.TutorialMoover());
            order.Add(new ClientPlace.Free());
            return order;
        }
    }
}
