/*
 * Drives the worker characters, one per type, that walk to queued jobs. Each worker registers
 * itself by type in a static table during Start and then hides. The static AddTarget sends jobs to
 * the matching worker, or to the HERO worker. The head of a worker's queue is its current job.
 * StopWorking removes the head and assigns the next job; if the queue is empty, the worker goes
 * home after a 2 s wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class Worker : People
    {
        [SerializeField]
        private float RunSpeed = 4;
        [SerializeField]
        public WorkerType workerType = WorkerType.HERO;

        List<IWorkerInteraction> targets = new List<IWorkerInteraction>(20);

        private WorkerType Type
        {
            get
            {
                return workerType;
            }
        }
        static Dictionary<WorkerType, Worker> Workers = new Dictionary<WorkerType, Worker>(5);

        [SerializeField]
        private Interactable.WorkerController ReloadPlace;

        public static void AddTarget(IWorkerInteraction target, WorkerType workerType, bool isReload = false)
        {
            if (Workers.ContainsKey(workerType))
            {
                Workers[workerType].AddTarget(target, isReload);
            }
            
            else
            {
                // Types without a registered worker fall back to HERO, which must be registered or
                // the lookup throws.
                Workers[WorkerType.HERO].AddTarget(target, isReload);
            }
        }

        public static void ShowAllWorkers()
        {
            foreach (Worker worker in Workers.Values)
            {
                worker.gameObject.SetActive(true);
                worker.SetWorkAnimation("Idle");
                foreach (var item in worker.GetComponentsInChildren<HatsSetter>())
                {
                    item.SetHat();
                }
            }
        }

        Animator StateMachine;
        AudioSource audioSorce;
        private void Awake()
        {
            base.Awake();

            // Emptying the shared table drops entries left from any earlier load; Start adds this
            // worker back.
            Workers.Clear();
        }

        public override float Speed
        {

            get
            {
                return base.Speed;
            }
            set
            {
                base.Speed = value;
                StateMachine.SetFloat(floatSpeed, this.Speed);
            }
        }

        new protected IEnumerator Start()
        {

            // The animator must be found before the first Speed assignment, because the Speed
            // setter writes to it.
            StateMachine = GetComponentInChildren<Animator>();
            audioSorce = gameObject.AddComponent<AudioSource>();
            StartCoroutine(base.Start());

            NextDirection(transform.position + Vector3.back);
            Speed = 0.0000001f;

            // Dictionary.Add throws on a duplicate key, so at most one worker per type can
            // register.
            Workers.Add(Type, this);
            this.gameObject.SetActive(false);

            yield break;
        }
        public AnimatorStateInfo GetCurrentStateInfo()
        {
            return StateMachine.GetCurrentAnimatorStateInfo(0);
        }

        public void SetStateTrigger(int t)
        {
            StateMachine.SetTrigger(t);
        }

        public void AddTarget(IWorkerInteraction _target, bool isReload)
        {
            // When a reload place is set, it is queued ahead of the job so the worker visits it
            // first.
            if (isReload && ReloadPlace)
            {
                AddTarget(ReloadPlace);
            }
            AddTarget(_target);
        }

        protected void AddTarget(IWorkerInteraction _target)
        {
            targets.Add(_target);
            // Only a job that becomes the head of an empty queue is assigned at once; later jobs
            // wait until StopWorking reaches them.
            if (targets.Count == 1)
            {
               targets[0].AssignWorker(this);
            }
        }

        public void StopWorking(IWorkerInteraction obj)
        {
            // An inactive worker ignores calls from anything except its current job.
            if (!this.gameObject.activeSelf && obj != targets[0])
            {
                return;
            }

            NextDirection(this.transform.position + Vector3.back);
            SetWorkAnimation("Idle");

            if (targets.Count > 0)
            {
                targets.RemoveAt(0);
            }
            if (targets.Count > 0)
            {
                targets[0].AssignWorker(this);
            }
            else
            {
                StartCoroutine(WaitAndGoHome());
            }
        }

        IEnumerator WaitAndGoHome()
        {
            NextDirection(transform.position + Vector3.back);

            // Goes home only if no new job arrived during the wait, using the home point tagged
            // for this type, such as isHome_HERO.
            yield return new WaitForSeconds(2);

            if (targets.Count <= 0)
            {
                MoveWorkTo(CWaypoints.Instance.GetNearHomePoint(lastRoadPoint, "isHome_" + workerType.ToString()));
            }
        }
        public void MoveWorkTo(Point to)
        {
            if (to == null)
            {
                return;
            }
            Speed = RunSpeed;
            MoveTo(to);
        }

        public void SetWorkAnimation(string animationName = "Work")
        {
            StateMachine.Play(animationName, 0);
            // Updating with zero time applies the new state at once rather than on the next
            // animator step.
            StateMachine.Update(0);
        }

        protected override void Arrived()
        {
            Speed = 0.0000001f;
            NextDirection(this.transform.position + Vector3.back);
            if (targets.Count > 0)
            {
                targets[0].ArrivedWorker(this);
            }
        }

        public override void  NextDirection(Vector3 nextPosition)
        {
            Vector3 direction = (nextPosition - transform.position);
            // Moves shorter than about 0.03 units keep the current facing. Otherwise the larger
            // horizontal axis wins, with ties going to z: a step of (2,0,1) gives (1,0), and
            // Vector3.back gives (0,-1).
            if (direction.sqrMagnitude < 0.001f)
            {
                return;
            }

            Vector2 animationDirection = Vector2.zero;

            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.z))
            {
                animationDirection.x = Mathf.Sign(direction.x);
            }
            else
            {
                animationDirection.y = Mathf.Sign(direction.z);
            }

            StateMachine.SetFloat(floatDirectionX, animationDirection.x);
            StateMachine.SetFloat(floatDirectionY, animationDirection.y);
        }

        public static void SetSpeed(float speed)
        {
            foreach (Worker worker in Workers.Values)
            {
                // Only the stored run speed changes; it takes effect on each worker's next
                // MoveWorkTo.
                worker.RunSpeed = speed;
            }
        }
    }
}
