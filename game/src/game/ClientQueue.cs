/*
 * Seats clients at free client places during a level. LevelStart tidies the serialized lists and
 * starts the LiveCicle coroutine. LiveCicle keeps only the resource sprites LevelController
 * reports as existing and builds one state list. It then repeatedly calls SetOrder with that list
 * on a random free place, DeltaTime seconds apart. Orders come from endless enumerators that cycle
 * an OrderType queue and turn each entry into resource sprites, and subclasses change the client
 * count and state list through the two virtual methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    public class ClientQueue : MonoBehaviour
    {
        [SerializeField]
        protected bool isCycle = true, isBonus;

        [SerializeField]
        protected Sprite[] MenuResourses;
        [SerializeField]
        protected List<Sprite> SimpleResourses = new List<Sprite>();
        [SerializeField]
        protected List<Sprite> HardResourses = new List<Sprite>();
        [SerializeField]
        protected float StartTime = 10,
                        DeltaTime = 20;
        [SerializeField]
        protected List<OrderType> Queue = new List<OrderType>(),
                                  SecondQueue = new List<OrderType>();
        [SerializeField]
        protected List<ClientPlace> ClientPlases = new List<ClientPlace>();
        [SerializeField]
        protected List<ClientAnimationSet> AnimationSets = new List<ClientAnimationSet>();


        /// <summary>
        /// Built once in LiveCicle, and the same list instance is passed to every place, so the
        /// enumerators held by its states are shared by all clients.
        /// </summary>
        protected List<ClientPlace.State> ClientPlaceStatesOrder;

        public void LevelStart()
        {
            AnimationSets.RemoveAll(a => a == null);

            // A used SecondQueue is padded with OrderType.None until it is at least as long as
            // Queue, so both order enumerators wrap after the same number of entries.
            if (SecondQueue.Count > 0)
                while (SecondQueue.Count < Queue.Count)
                    SecondQueue.Add(OrderType.None);

            StartCoroutine(LiveCicle());
        }

        protected IEnumerator LiveCicle()
        {
            yield return null;
            yield return null;

            int index = GetClientCount();

            SimpleResourses.RemoveAll(r => !LevelController.Instance.IsExistResourse(r));
            HardResourses.RemoveAll(r => !LevelController.Instance.IsExistResourse(r));

            ClientPlaceStatesOrder = GetClientPlaceStatesOrder();

            if (StartTime > 0)
                yield return new WaitForSeconds(StartTime);

            while (!LevelController.Instance.IsEndLevel && index > 0)
            {
                ClientPlace place = GetRandomFreeClientPlase();
                // Polls every two seconds until a place frees up, and the end-of-level check
                // afterwards stops a client being seated if the level ended during the wait.
                while (place == null)
                {
                    yield return new WaitForSeconds(2);
                    place = GetRandomFreeClientPlase();
                }

                if (LevelController.Instance.IsEndLevel)
                    yield break;

                place.SetOrder(ClientPlaceStatesOrder);

                index--;
                yield return new WaitForSeconds(DeltaTime);
            }
        }

        /// <summary>
        /// With isCycle the count is int.MaxValue, so clients keep coming until the level ends;
        /// otherwise there is one client per Queue entry.
        /// </summary>
        protected virtual int GetClientCount()
        {
            return isCycle ? int.MaxValue : Queue.Count;
        }

        /// <summary>
        /// Integer division decodes the type: value / 8 hard sprites and value % 8 simple ones, so
        /// 10 gives [simple, simple, hard], each picked at random with repeats. A count is zeroed
        /// when its list is empty, so the result may be an empty array.
        /// </summary>
        protected Sprite[] GetRandomOrder(OrderType orderType)
        {
            int hardResourseCount = (int)orderType / 8;
            int simpleResourseCount = (int)orderType % 8;

            if (SimpleResourses.Count <= 0)
                simpleResourseCount = 0;
            if (HardResourses.Count <= 0)
                hardResourseCount = 0;

            int count = simpleResourseCount + hardResourseCount;
            Sprite[] order = new Sprite[count];

            for (int i = 0; i < count; i++)
            {
                if (i < simpleResourseCount)
                    order[i] = SimpleResourses[UnityEngine.Random.Range(0, SimpleResourses.Count)];
                else
                    order[i] = HardResourses[UnityEngine.Random.Range(0, HardResourses.Count)];
            }
            return order;
        }

        /// <summary>
        /// Single-pass uniform pick: each free place is taken with chance 1 over the free places
        /// not yet visited. With three free places the first wins a third of the time, the second
        /// half of the rest, and the last always, since Random.value never exceeds 1.
        /// </summary>
        protected ClientPlace GetRandomFreeClientPlase()
        {
            int FreeClientPlaceCount = ClientPlases.Count(p => p.IsFree());

            if (FreeClientPlaceCount == 0)
                return null;

            foreach (var place in ClientPlases)
            {
                if (!place.IsFree())
                    continue;
                if (UnityEngine.Random.value * FreeClientPlaceCount <= 1)
                    return place;
                FreeClientPlaceCount--;
            }
            return null;
        }

        /// <summary>
        /// Walks the queue in order and wraps to the start forever; an entry that produces no
        /// sprites yields the Exception array instead. The queue must not be empty.
        /// </summary>
        protected IEnumerator<Sprite[]> GetOrderEnumerator(List<OrderType> queue, Sprite[] Exception)
        {
            int index = 0;

            while (true)
            {
                if (index >= queue.Count)
                    index = 0;
                Sprite[] order = GetRandomOrder(queue[index]);
                if (order.Length == 0)
                    order = Exception;
                yield return order;
                index++;
            }
        }

        /// <summary>
        /// Default client script: reset, arrival with a shuffled animation set, occupy, first order
        /// with MenuResourses as fallback, eat, an optional second order and eat, then payment and
        /// freeing the place.
        /// </summary>
        protected virtual List<ClientPlace.State> GetClientPlaceStatesOrder()
        {
            List<ClientPlace.State> result = new List<ClientPlace.State>(10);
            result.Add(new ClientPlace.Reset());
            result.Add(new ClientPlace.AddAndWaitClient(GetAnimationSetsEnumerator()));
            result.Add(new ClientPlace.Occupied());
            result.Add(new ClientPlace.ShowOrder(GetOrderEnumerator(Queue, MenuResourses), WorkerType.CLICK));
            result.Add(new ClientPlace.Eat());

            if (SecondQueue.Count > 0)
            {
                result.Add(new ClientPlace.ShowOrder(GetOrderEnumerator(SecondQueue, new Sprite[] { }), WorkerType.CLICK));
                result.Add(new ClientPlace.Eat());
            }

            result.Add(new ClientPlace.HeroPayoff(isBonus, WorkerType.CLICK));
            result.Add(new ClientPlace.Free());

            return result;
        }

        /// <summary>
        /// OrderBy is lazy, so each foreach pass reshuffles with fresh Guids, yielding one shuffled
        /// round after another; the enumerator ends at once only when AnimationSets is empty.
        /// </summary>
        private IEnumerator<ClientAnimationSet> GetAnimationSetsEnumerator()
        {
            var shufle = AnimationSets.OrderBy(a => Guid.NewGuid());
            while (AnimationSets.Count > 0)
                foreach (var item in shufle)
                    yield return item;
        }
    }
}
