/*
 * Tutorial variant that seats up to four scripted clients one after another. GetClientCount
 * returns one and deactivates the object. The state list chains one client block for each
 * non-empty list among Queue, SecondQueue, ThirdQueue and photoOrder, with TutorialMoover steps
 * interleaved. Orders pick specific resources by index instead of at random, and GetClientsCount
 * reports how many blocks exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    public class HardTutorialClientQueue : ClientQueue
    {
        [SerializeField]
        List<OrderType> ThirdQueue, photoOrder;

        protected override int GetClientCount()
        {
            // In Unity, deactivating the GameObject stops the coroutines running on its components
            // once they next yield.
            gameObject.SetActive(false);

            return 1;
        }

        protected override List<ClientPlace.State> GetClientPlaceStatesOrder()
        {
            List<ClientPlace.State> result = new List<ClientPlace.State>(100);

            if (Queue.Count > 0)
            {
                // Each scripted client uses a fixed animation set by position: index 0 for Queue,
                // 1 for SecondQueue and 2 for ThirdQueue, so AnimationSets needs those entries.
                // The one-element list is shuffled only to obtain an enumerator.
                result.Add(new ClientPlace.Reset(float.MaxValue));
                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.AddAndWaitClient(new List<ClientAnimationSet>() { AnimationSets[0] }.OrderBy(a => Guid.NewGuid()).GetEnumerator()));
                result.Add(new ClientPlace.Occupied());
                result.Add(new ClientPlace.TutorialMoover());

                result.Add(new ClientPlace.TutorialMoover());

                result.Add(new ClientPlace.ShowOrder(GetOrderSimpleEnumerator(Queue, MenuResourses), WorkerType.CLICK));

                result.Add(new ClientPlace.TutorialMoover());

                result.Add(new ClientPlace.Eat(-0.25f));

                result.Add(new ClientPlace.TutorialMoover());

                result.Add(new ClientPlace.HeroPayoff(false, WorkerType.CLICK));
                result.Add(new ClientPlace.Free());
            }

            if (SecondQueue.Count > 0)
            {
                result.Add(new ClientPlace.Reset(float.MaxValue));
                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.AddAndWaitClient(new List<ClientAnimationSet>() { AnimationSets[1] }.OrderBy(a => Guid.NewGuid()).GetEnumerator()));
                result.Add(new ClientPlace.Occupied());
                result.Add(new ClientPlace.TutorialMoover());

                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.TutorialMoover());

                result.Add(new ClientPlace.ShowOrder(GetOrderSimpleEnumerator(SecondQueue, MenuResourses), WorkerType.CLICK));

                result.Add(new ClientPlace.TutorialMoover());

                result.Add(new ClientPlace.Eat());

                result.Add(new ClientPlace.TutorialMoover());

                result.Add(new ClientPlace.HeroPayoff(false, WorkerType.CLICK));
                result.Add(new ClientPlace.Free());
            }

            if (ThirdQueue.Count > 0)
            {
                result.Add(new ClientPlace.Reset(float.MaxValue));

                result.Add(new ClientPlace.AddAndWaitClient(new List<ClientAnimationSet>() { AnimationSets[2] }.OrderBy(a => Guid.NewGuid()).GetEnumerator()));
                result.Add(new ClientPlace.Occupied());

                result.Add(new ClientPlace.ShowOrder(GetOrderSimpleEnumerator(ThirdQueue, MenuResourses), WorkerType.CLICK));

                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.TutorialMoover());

                result.Add(new ClientPlace.Eat());

                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.HeroPayoff(false, WorkerType.CLICK));
                result.Add(new ClientPlace.Free());
            }

            if (photoOrder.Count > 0)
            {
                // The photo client uses a plain Reset and a shuffled pick from all animation sets,
                // and only its payment honours isBonus.
                result.Add(new ClientPlace.Reset());


                result.Add(new ClientPlace.AddAndWaitClient(AnimationSets.OrderBy(a => Guid.NewGuid()).GetEnumerator()));
                result.Add(new ClientPlace.Occupied());
                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.TutorialMoover());

                result.Add(new ClientPlace.ShowOrder(GetOrderSimpleEnumerator(photoOrder, MenuResourses), WorkerType.CLICK));

                result.Add(new ClientPlace.Eat(-0.3f));
                result.Add(new ClientPlace.TutorialMoover());

                result.Add(new ClientPlace.ShowPhotoOrder());

                result.Add(new ClientPlace.TutorialMoover());

                result.Add(new ClientPlace.Eat(-0.5f));

                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.HeroPayoff(isBonus, WorkerType.CLICK));
                result.Add(new ClientPlace.TutorialMoover());
                result.Add(new ClientPlace.Free());
            }

            return result;
        }

        /// <summary>
        /// Same endless wrapping walk as GetOrderEnumerator, but entries are resolved through
        /// GetSimpleOrder; the queue must not be empty.
        /// </summary>
        protected IEnumerator<Sprite[]> GetOrderSimpleEnumerator(List<OrderType> queue, Sprite[] Exception)
        {
            int index = 0;

            while (true)
            {
                if (index >= queue.Count)
                    index = 0;
                Sprite[] order = GetSimpleOrder(queue[index]);
                if (order.Length == 0)
                    order = Exception;
                yield return order;
                index++;
            }
        }

        /// <summary>
        /// Decodes an OrderType into at most one simple and one hard sprite: value % 8 - 1 indexes
        /// SimpleResourses and value / 8 - 1 indexes HardResourses, with -1 meaning none. So 10
        /// gives [SimpleResourses[1], HardResourses[0]], 8 gives [HardResourses[0]] and 3 gives
        /// [SimpleResourses[2]].
        /// </summary>
        protected Sprite[] GetSimpleOrder(OrderType orderType)
        {
            int hardResourseCount = (int)orderType / 8 - 1;
            int simpleResourseCount = (int)orderType % 8 - 1;

            int count = hardResourseCount < 0 ? 0 : 1;
            count += simpleResourseCount < 0 ? 0 : 1;


            Sprite[] order = new Sprite[count];

            if (count == 0)
                return order;

            // Indices refer to the lists as filtered by LiveCicle, and an index past a list's end
            // throws.
            Sprite simpleRes = simpleResourseCount >= 0 ? SimpleResourses[simpleResourseCount] : null;
            Sprite hardRes = hardResourseCount >= 0 ? HardResourses[hardResourseCount] : null;

            order[0] = simpleRes;
            if (simpleRes == null)
                order[0] = hardRes;
            else if (hardRes != null)
                order[1] = hardRes;

            return order;
        }

        /// <summary>
        /// One per non-empty queue, matching the client blocks added to the state list.
        /// </summary>
        public int GetClientsCount()
        {
            int result = 0;
            if (Queue.Count > 0)
                result++;
            if (SecondQueue.Count > 0)
                result++;
            if (ThirdQueue.Count > 0)
                result++;
            if (photoOrder.Count > 0)
                result++;
            return result;
        }
    }
}
