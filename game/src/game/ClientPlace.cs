/*
 * A seating spot runs a client visit as a script of State objects. SetOrder starts LiveCycle,
 * which calls Start on every state up front and then awaits each Execute coroutine in turn, while
 * CurrentState tracks the one running. Clicks on the place's collider and worker arrivals are
 * routed to CurrentState, so the same click calls a different worker type depending on the stage.
 * The states share the AngryTime countdown, the NeedRes order list and the seat map. A negative
 * AngryTime makes the order, eating and payoff states skip their work. Clients are seated through
 * the IClientPlace callbacks and sent home by the Free state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class ClientPlace : MonoBehaviour, IWorkerInteraction, IClientPlace
    {
        [SerializeField] private int ClientCount = 1;
        private List<SitClient> _sitClients = new List<SitClient>();
        private Transform SitClientsHolder;
        private List<Client> ArrivedClient = new List<Client>();
        private Dictionary<Point, SitClient> _positionToSitClients = new Dictionary<Point, SitClient>();
        private Point ClientStartPoint;

        /// <summary>
        /// By default a state is not free, does no work and ignores clicks, and an arriving worker
        /// is sent straight back through StopWorking.
        /// </summary>
        public abstract class State
        {
            public virtual void Start(ClientPlace clientPlace)
            {
            }

            public virtual bool IsFree()
            {
                return false;
            }

            public virtual IEnumerator Execute(ClientPlace clientPlace)
            {
                yield break;
            }

            public virtual void CallWorker(ClientPlace clientPlace)
            {
            }

            public virtual void WorkerArrived(ClientPlace clientPlace, Worker w)
            {
                w.StopWorking(clientPlace);
            }
        }

        #region All State
        public class Reset : State
        {
            private float FullAngryTime;

            /// <summary>
            /// The default of -1 means the place's own FullAngryTime is used.
            /// </summary>
            public Reset(float _fullAngryTime = -1)
            {
                FullAngryTime = _fullAngryTime;
            }

            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                // Assigning through the property also redraws the hearts.
                clientPlace.AngryTime = FullAngryTime < 0 ? clientPlace.FullAngryTime : FullAngryTime;
                yield break;
            }
        }

        public class NotEndLevelReset : State
        {
            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                // At level end, the value -1 makes every later AngryTime-guarded state skip, so
                // the visit ends without service.
                clientPlace.AngryTime = LevelController.Instance.IsEndLevel ? -1 : clientPlace.FullAngryTime;
                yield break;
            }
        }

        public class AddAndWaitClient : State
        {
            /// <summary>
            /// Shared across visits; each execution advances it once to pick the next set.
            /// </summary>
            IEnumerator<ClientAnimationSet> clientAnimationSets;

            public AddAndWaitClient(IEnumerator<ClientAnimationSet> _ClientAnimationSets)
            {
                clientAnimationSets = _ClientAnimationSets;
            }

            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                // Both counters are raised before the clients exist; Free lowers InGameClientCount
                // again.
                LevelController.Instance.AllClientCount++;
                LevelController.Instance.InGameClientCount++;
                clientAnimationSets.MoveNext();
                Client.AddTarget(clientPlace.ClientStartPoint, clientPlace, clientPlace.ClientCount, clientAnimationSets.Current);

                clientPlace.ArrivedClient.Clear();
                // Polls once per frame until ArrivalClient has recorded the whole group. There is
                // no timeout.
                while (clientPlace.ArrivedClient.Count < clientPlace.ClientCount)
                {
                    yield return null;
                }
                yield break;
            }
        }

        public class Occupied : State
        {
            private float ThinkTime;

            public Occupied(float _thinkTime = -1)
            {
                ThinkTime = _thinkTime;
            }

            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                if (clientPlace.AngryTime < 0)
                {
                    yield break;
                }
                // A negative ThinkTime falls back to the place's ThinkTime.
                yield return new WaitForSeconds(ThinkTime >= 0 ? ThinkTime : clientPlace.ThinkTime);
            }
        }

        public class ShowOrder : State
        {
            IEnumerator<Sprite[]> GetOrder;
            WorkerType HeroType;

            public ShowOrder(IEnumerator<Sprite[]> _GetOrder, WorkerType _heroType = WorkerType.CLICK)
            {
                GetOrder = _GetOrder;
                HeroType = _heroType;
            }

            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                // Advanced before the anger check, so the order sequence moves on even for a
                // skipped visit.
                GetOrder.MoveNext();

                if (clientPlace.AngryTime < 0)
                {
                    yield break;
                }

                Sprite[] res = GetOrder.Current;
                // An empty order skips the wait and both bonuses.
                if (res == null || res.Length == 0)
                {
                    yield break;
                }

                // Waits until workers have removed every sprite from NeedRes or the timer runs
                // out.
                yield return clientPlace.AwaiteCycle(new List<Sprite>(res));

                if (clientPlace.AngryTime < 0)
                {
                    yield break;
                }

                // Elapsed patience under 10 seconds earns the fast bonus. With FullAngryTime 100
                // and AngryTime 93, 7 seconds have elapsed, so 10 money is added.
                if (clientPlace.FullAngryTime - clientPlace.AngryTime < 10)
                {
                    LevelController.Instance.AddMoney("Fast", 10, clientPlace.transform.position + Vector3.up);
                    AwardController.Instance.AddProgress("watches");
                }

                // AwaiteCycle reset this count to 0 and each worker arrival adds one through
                // GetNeedResourses, so the bonus means the order was served in at most one trip.
                if (clientPlace._workerArrivedCount <= 1)
                {
                    LevelController.Instance.AddMoney("FullOrder", 5, clientPlace.transform.position + Vector3.up);
                    AwardController.Instance.AddProgress("full_order");
                }
            }

            public override void CallWorker(ClientPlace clientPlace)
            {
                // WorkerType.CLICK acts as "not set" and selects the place's HeroType.
                Worker.AddTarget(clientPlace, HeroType == WorkerType.CLICK ? clientPlace.HeroType : HeroType);
            }

            public override void WorkerArrived(ClientPlace clientPlace, Worker w)
            {
                // GetNeedResourses hands over what it can and shrinks NeedRes; the food bonus is
                // checked only if something was removed.
                if(clientPlace.GetNeedResourses() > 0)
                {
                    LevelController.Instance.CheckFoodBonus("PayoffStack", clientPlace.transform.position + Vector3.up);
                }
                // WorkingPlace keeps the worker animating at the place and releases it when the
                // time is up.
                clientPlace.StartCoroutine(clientPlace.WorkingPlace(w, "Work"));
            }
        }

        /// <summary>
        /// Same flow as ShowOrder but without the fast or full-order money.
        /// </summary>
        public class ShowOrderBox : State
        {
            IEnumerator<Sprite[]> GetOrder;
            WorkerType HeroType;

            public ShowOrderBox(IEnumerator<Sprite[]> _GetOrder, WorkerType _heroType = WorkerType.CLICK)
            {
                GetOrder = _GetOrder;
                HeroType = _heroType;
            }

            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                GetOrder.MoveNext();

                if (clientPlace.AngryTime < 0)
                {
                    yield break;
                }

                Sprite[] res = GetOrder.Current;
                if (res == null || res.Length == 0)
                {
                    yield break;
                }

                yield return clientPlace.AwaiteCycle(new List<Sprite>(res));
            }

            public override void CallWorker(ClientPlace clientPlace)
            {
                Worker.AddTarget(clientPlace, HeroType == WorkerType.CLICK ? clientPlace.HeroType : HeroType);
            }

            public override void WorkerArrived(ClientPlace clientPlace, Worker w)
            {
                if(clientPlace.GetNeedResourses() > 0)
                {
                    LevelController.Instance.CheckFoodBonus("PayoffStack", clientPlace.transform.position + Vector3.up);
                }
                clientPlace.StartCoroutine(clientPlace.WorkingPlace(w, "Work"));
            }
        }

        public class Eat : State
        {
            private float FoodTime;

            public Eat(float _foodTime = -1)
            {
                FoodTime = _foodTime;
            }

            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                // The seated figures advance their animation unless the level has ended and the
                // visit was abandoned.
                if(!(LevelController.Instance.IsEndLevel && clientPlace.AngryTime < 0))
                {
                    clientPlace.ClientNextAnimation();
                }
                if (clientPlace.AngryTime < 0)
                {
                    yield break;
                }
                // Dish is optional, because Start's lookup may find no child named Dish.
                clientPlace.Dish?.SetActive(true);
                // A non-negative FoodTime is seconds; a negative one multiplies the place's
                // FoodTime. The default -1 waits 5 seconds with FoodTime 5, and -2 would wait 10.
                yield return new WaitForSeconds(FoodTime >= 0 ? FoodTime : -FoodTime * clientPlace.FoodTime);
            }
        }

        public class Payoff : State
        {
            private bool isBonus;

            public Payoff(bool _isBonus)
            {
                isBonus = _isBonus;
            }

            /// <summary>
            /// Runs from LiveCycle before any state executes, so the golden heart is shown for the
            /// whole visit.
            /// </summary>
            public override void Start(ClientPlace clientPlace)
            {
                clientPlace.OrderPanel.SetGoldenHeartsCount(isBonus ? 1 : 0);
            }

            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                if (clientPlace.AngryTime < 0)
                {
                    yield break;
                }

                // With the default scales 40, 30, 30 and AngryTime 75, the payment is 30 + 10
                // (over 40) + 10 (over 70) = 50, plus any bonusTips.
                int money = 30;
                if (clientPlace.bonusTips > 0)
                {
                    money += clientPlace.bonusTips;
                }
                if (clientPlace.AngryTime > clientPlace.OrderPanel.HeartsTimeScales[0])
                {
                    money += 10;
                }
                // True only while the third heart, golden when isBonus, still has time.
                if (clientPlace.AngryTime > clientPlace.OrderPanel.HeartsTimeScales[0] + clientPlace.OrderPanel.HeartsTimeScales[1])
                {
                    money += 10;
                    if (isBonus)
                    {
                        LevelController.Instance.AddBonus("FromClient", clientPlace.transform.position + Vector3.up);
                    }
                }
                LevelController.Instance.AddMoney("Order", money, clientPlace.transform.position + Vector3.up);
                yield break;
            }
        }

        public class PayoffBox : State
        {
            private bool isBonus;

            public PayoffBox(bool _isBonus)
            {
                isBonus = _isBonus;
            }

            public override void Start(ClientPlace clientPlace)
            {
                clientPlace.OrderPanel.SetGoldenHeartsCount(isBonus ? 1 : 0);
            }

            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                if (clientPlace.AngryTime < 0)
                {
                    yield break;
                }
                // Grants the bonus only while the third heart still has time, without paying
                // money.
                if (clientPlace.AngryTime > clientPlace.OrderPanel.HeartsTimeScales[0] + clientPlace.OrderPanel.HeartsTimeScales[1] && isBonus)
                {
                    LevelController.Instance.AddBonus("FromClient", clientPlace.transform.position + Vector3.up);
                }
                yield break;
            }
        }

        public class HeroPayoff : Payoff
        {
            private bool isBonus;
            WorkerType HeroType;

            public HeroPayoff(bool _isBonus, WorkerType _heroType = WorkerType.CLICK) : base(_isBonus)
            {
                HeroType = _heroType;
            }

            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                if (clientPlace.AngryTime < 0)
                {
                    yield break;
                }

                AwardController.Instance.AddProgress("guests");

                // Waits until a worker's arrival removes the payoff sprite from NeedRes.
                yield return clientPlace.AwaiteCycle(new List<Sprite>() { LevelController.Instance.PayoffSprite });

                // Then pays as Payoff, whose Execute re-checks AngryTime.
                yield return base.Execute(clientPlace);
            }

            public override void CallWorker(ClientPlace clientPlace)
            {
                Worker.AddTarget(clientPlace, HeroType == WorkerType.CLICK ? clientPlace.PayoffHeroType : HeroType, false);
            }

            public override void WorkerArrived(ClientPlace clientPlace, Worker w)
            {
                // The result is ignored. The call is kept for its removals from NeedRes, which end
                // the wait above, and for counting the trip.
                clientPlace.GetNeedResourses();
                clientPlace.Dish?.SetActive(false);
                LevelController.Instance.CheckMoneyBonus("OrderStack", clientPlace.transform.position + Vector3.up);
                clientPlace.StartCoroutine(clientPlace.WorkingPlace(w, clientPlace.PayOffWorkerAnimation));
            }
        }

        public class Free : State
        {
            /// <summary>
            /// No other state reports itself free.
            /// </summary>
            public override bool IsFree()
            {
                return true;
            }

            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                LevelController.Instance.InGameClientCount--;
                // Sends the seated group home and hides the order panel.
                clientPlace.FreePlace();
                yield break;
            }
        }

        public class GetDishOff : State
        {
            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                clientPlace.Dish?.SetActive(false);
                yield break;
            }
        }

        public class TutorialMoover : State
        {
            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                // Needs a CTutorialControl in the scene, because FindObjectOfType finds nothing
                // otherwise.
                Object.FindObjectOfType<CTutorialControl>().ShowNextHint();

                // Pauses one frame before the next state.
                yield return null;
            }
        }

        public class ShowPhotoOrder : State
        {
            public override IEnumerator Execute(ClientPlace clientPlace)
            {
                if (clientPlace.AngryTime < 0)
                {
                    yield break;
                }

                // The photo runs on its own 20-second timer. The saved value is restored at the
                // end, so the normal countdown resumes where it stopped.
                float savedAngryTime = clientPlace.AngryTime;
                clientPlace.AngryTime = 20f;
                // A zero scale hides the first heart, and the second heart spans all 20 seconds.
                clientPlace.OrderPanel.HeartsTimeScales[0] = 0;
                clientPlace.OrderPanel.HeartsTimeScales[1] = clientPlace.AngryTime;
                clientPlace.OrderPanel.SetGoldenHeartsCount(3);

                yield return clientPlace.AwaiteCycle(new List<Sprite>() { LevelController.Instance.PhotoSprite });

                yield return new WaitForSeconds(3f);

                LevelController.Instance.AddBonus("FromPhoto", clientPlace.transform.position + Vector3.up);
                AwardController.Instance.AddProgress("photo");

                clientPlace.OrderPanel.ResetHeartsTimeScales();
                clientPlace.OrderPanel.SetGoldenHeartsCount(0);
                clientPlace.AngryTime = savedAngryTime;
            }

            public override void CallWorker(ClientPlace clientPlace)
            {
                Worker.AddTarget(clientPlace, WorkerType.BROTHER);
            }

            public override void WorkerArrived(ClientPlace clientPlace, Worker w)
            {
                clientPlace.GetNeedResourses();

                // The worker poses for 3.1 seconds instead of the default 0.4.
                clientPlace.StartCoroutine(clientPlace.WorkingPlace(w, "Photo", 3.1f));
            }
        }
        #endregion

        /// <summary>
        /// Starts free, so a new place can take an order at once.
        /// </summary>
        private State CurrentState = new Free();
        private float FullAngryTime = 100;
        /// <summary>
        /// Setting this redraws the hearts, so OrderPanel must already be found by Start.
        /// </summary>
        public float AngryTime
        {
            get
            {
                return _angryTime;
            }
            set
            {
                _angryTime = value;
                OrderPanel.SetAngryTime(value);
            }
        }
        /// <summary>
        /// Multiplies the rate at which AwaiteCycle drains AngryTime.
        /// </summary>
        [HideInInspector] public float timeScaleMultiplyer = 1;
        /// <summary>
        /// Seconds between successive clients of one group.
        /// </summary>
        [SerializeField] private float TimeDelay = 1f;
        [SerializeField] private string ArrivedAnimation = "Sit";
        [SerializeField] private WorkerType HeroType = WorkerType.WAITER;
        [SerializeField] private WorkerType PayoffHeroType = WorkerType.WAITER;
        [SerializeField] private WorkerType DirtyHeroType = WorkerType.WAITER;
        [SerializeField] public float FoodTime = 5;
        [SerializeField] public float ThinkTime = 5;
        [SerializeField] private string PayOffWorkerAnimation = "Work";

        private List<Sprite> NeedRes;
        private GameObject Dish;
        private Point PlacePos;
        private ClientPlaceOrder OrderPanel;
        private float _angryTime;
        [HideInInspector] public int bonusTips = 0;
        /// <summary>
        /// Worker trips during the current order; reset by AwaiteCycle.
        /// </summary>
        private int _workerArrivedCount;
        private ParticleSystem ClickFx;

        void Start()
        {
            ClickFx = transform.Find("ClickFx")?.GetComponent<ParticleSystem>();
            if (ClickFx == null)
            {
                ClickFx = Instantiate(LevelController.Instance.ClientClickFX, this.transform, false);
            }
            // Shifts the effect up and toward negative z.
            ClickFx.transform.localPosition += new Vector3(0, 0.5f, -1.5f);

            // Stays off until LiveCycle enables it, so clicks are ignored before an order starts.
            GetComponent<Collider2D>().enabled = false;

            // Workers stand at the first neighbour of the waypoint nearest the place.
            PlacePos = CWaypoints.Instance.GetNearPoint(transform.position).neighbours[0];
            SitClientsHolder = transform.Find("Clients");
            SitClientsHolder.gameObject.SetActive(true);

            OrderPanel = GetComponentInChildren<ClientPlaceOrder>(true);
            Dish = transform.Find("Dish")?.gameObject;
            Dish?.SetActive(false);
            // Child 0 is the clients' start point; children 1 and on are seats.
            Transform ClientPositions = transform.Find("ClientPositions").transform;

            ClientStartPoint = CWaypoints.Instance.GetNearPoint(ClientPositions.GetChild(0).position);

            // Seat position i pairs with SitClientsHolder child i-1.
            for (int i = 1; i < ClientPositions.childCount; i++)
            {
                Point p = CWaypoints.Instance.GetNearPoint(ClientPositions.GetChild(i).position);
                SitClient _p = SitClientsHolder.GetChild(i - 1).gameObject.AddComponent<SitClient>();
                _p.Instantiate(p);
                _sitClients.Add(_p);
                // Each neighbour of a seat point maps to that seat. Dictionary.Add throws on a
                // repeated key, so seats must not share neighbours.
                p.neighbours.ForEach(n => _positionToSitClients.Add(n, _p));
            }
        }

        public bool IsFree()
        {
            // A place that is inactive in the hierarchy is never free.
            return this.gameObject.activeInHierarchy && CurrentState.IsFree();
        }

        public void SetOrder(IEnumerable<State> clientPlaceStates)
        {
            StartCoroutine(LiveCycle(clientPlaceStates));
        }

        private IEnumerator LiveCycle(IEnumerable<State> clientPlaceStates)
        {
            // Enables clicks for this visit.
            GetComponent<Collider2D>().enabled = true;
            foreach (State s in clientPlaceStates)
            {
                s.Start(this);
            }

            foreach (State s in clientPlaceStates)
            {
                CurrentState = s;
                // Unity runs the yielded state coroutine to completion before this loop continues.
                yield return s.Execute(this);
            }
        }

        private IEnumerator AwaiteCycle(List<Sprite> res)
        {
            // Starts a new trip count for this order.
            _workerArrivedCount = 0;
            ClientNextAnimation();

            NeedRes = res;
            if (res != null)
            {
                OrderPanel.ShowOrder(res);
            }

            // Loops until the list is emptied or the timer reaches zero; a null list never ends
            // early, so only the timer stops it.
            while (res?.Count != 0 && AngryTime > 0)
            {
                // At 60 fps with multiplier 1, each frame removes about 0.017 seconds.
                AngryTime = AngryTime - Time.deltaTime * timeScaleMultiplyer;
                yield return null;
            }
        }

        private void FreePlace()
        {
            FreeClients();
            NeedRes = null;
            // Passing null hides the order panel.
            OrderPanel.ShowOrder(NeedRes);
        }

        private void FreeClients()
        {
            foreach (SitClient sc in _positionToSitClients.Values)
            {
                sc.Stop();
            }

            // ArrivedClient is not cleared here; AddAndWaitClient clears it for the next group.
            ArrivedClient.ForEach(c => { c.MoveClientHome(ClientStartPoint); });
        }

        #region Client Part
        public void AssignClient(Client client, int index)
        {
            // Clients leave in sequence: index 2 with TimeDelay 1 waits 2 seconds.
            client.MoveNearTo(this, _sitClients[index].Position, TimeDelay * index);
        }

        /// <summary>
        /// Unity calls this for clicks on the Collider2D, which is enabled only after SetOrder.
        /// </summary>
        public void OnMouseDown()
        {
            ClickFx.Play();
            ClickFx.GetComponent<ClipPlayer>().Play();
            CurrentState.CallWorker(this);
        }
        #endregion

        #region Worker Part
        public void AssignWorker(Worker worker)
        {
            worker.MoveWorkTo(PlacePos);
        }

        public void ArrivedWorker(Worker worker)
        {
            worker.NextDirection(transform.position + Vector3.back);
            // The current state decides whether the worker works or is sent back.
            CurrentState.WorkerArrived(this, worker);
        }

        /// <summary>
        /// Needs NeedRes set by AwaiteCycle. Items that are not resources are dropped first; then
        /// each item whose stock can be taken is removed. For [A,B,C], where A is not a resource, B
        /// is in stock and C is not, A and B are removed and the method returns 2, leaving [C].
        /// </summary>
        private int GetNeedResourses()
        {
            _workerArrivedCount++;
            int count = 0;
            count += NeedRes.RemoveAll(r => !LevelController.Instance.IsExistResourse(r));
            count += NeedRes.RemoveAll(r => LevelController.Instance.AddResource(r, -1));
            OrderPanel.ShowOrder(NeedRes);
            return count;
        }
        #endregion

        #region Task Workers Part
        public void ArrivalClient(Client client)
        {
            client.SetWorkAnimation("Invisible");
            ArrivedClient.Add(client);
            // client.nextRoadPoint must be a key in the seat map, or the indexer throws
            // KeyNotFoundException.
            _positionToSitClients[client.nextRoadPoint].Play(client.GetAnimatorController(), ArrivedAnimation);
        }

        protected void ClientNextAnimation()
        {
            foreach (SitClient sc in _positionToSitClients.Values)
            {
                sc.Next();
            }
        }

        /// <summary>
        /// Progress rises by deltaTime / workTime each frame until it reaches 1; with the default
        /// 0.4, that is about 24 frames at 60 fps.
        /// </summary>
        protected virtual IEnumerator WorkingPlace(Worker worker, string animation, float workTime = 0.4f)
        {
            worker.SetWorkAnimation(animation);
            float t = 0;
            while (t < 1f)
            {
                yield return null;
                t = t + Time.deltaTime / workTime;
            }
            Debug.Log(this.name + " StopWorking");
            worker.StopWorking(this);
        }
        #endregion
    }
}
