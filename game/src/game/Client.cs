/*
 * Walking customers are pooled here. The first Client to wake becomes the template. AddTarget
 * reuses idle clients or clones the template to fill a group, gives each one an animator
 * controller from a ClientAnimationSet and hands it to an IClientPlace through AssignClient. The
 * place then calls MoveNearTo with a staggered delay, and StartMove marks the client busy and sets
 * its run speed. On arrival the client reports back through ArrivalClient; if it was sent home by
 * MoveClientHome with no target, it resets its animation and becomes free again. Speed and facing
 * are mirrored into the child Animator's float parameters.
 */
using UnityEngine;
using System.Collections.Generic;

namespace game
{
    public class Client : People
    {
        [SerializeField]
        private float RunSpeed = 2f;
        /// <summary>
        /// Set by the first Client whose Awake runs; every later Awake sees it set and takes the
        /// else branch instead.
        /// </summary>
        private static Client ClientPrefab;
        /// <summary>
        /// Holds every clone made by AddTarget. It is cleared only at the moment a template
        /// registers.
        /// </summary>
        private static List<Client> Clients = new List<Client>();

        /// <summary>
        /// False from StartMove until an arrival with no target; AddTarget only picks clients where
        /// this is true.
        /// </summary>
        public bool IsFree { get; private set; } = true;
        private IClientPlace _target;
        
        private Animator StateMachine;
        private AudioSource audioSorce;

        public static void AddTarget(Point StartPosition, IClientPlace target, int clientCount, ClientAnimationSet getController)
        {
            List<Client> clients = Clients.FindAll(c => c.IsFree);
            // The loop starts at the number already free, so it clones only the shortfall: 1 free
            // client and clientCount 3 clones 2. If more are free than needed, only the first
            // clientCount of them are used.
            for (int i = clients.Count; i < clientCount; i++)
            {
                // The clone's Awake runs during Instantiate and sets up its Animator before
                // SetController is called below.
                Client c = Instantiate(ClientPrefab);
                clients.Add(c);
                Clients.Add(c);
            }

            // One controller per client index is read from this list.
            List<RuntimeAnimatorController> controllers = getController.GetRandomAnimationControllers(clientCount);

            for (int i = 0; i < clientCount; i++)
            {
                Client client = clients[i];
                client.SetCurrentPosition(StartPosition);
                client.SetController(controllers[i]);
                // The index lets the place pick a seat and a delay for each client.
                target.AssignClient(client,i);
            }
        }

        public AnimatorStateInfo GetCurrentStateInfo()
        {
            return StateMachine.GetCurrentAnimatorStateInfo(0);
        }

        private void SetController(RuntimeAnimatorController runtimeAnimatorController)
        {
            // The Animator's object is switched off before the controller is swapped and back on
            // after it.
            StateMachine.gameObject.SetActive(false);
            StateMachine.runtimeAnimatorController = runtimeAnimatorController;
            StateMachine.gameObject.SetActive(true);
        }

        public void SetStateTrigger(int t)
        {
            StateMachine.SetTrigger(t);
        }

        void Awake()
        {
            base.Awake();
            // Only the first Client to wake takes this branch and becomes the clone source.
            if (ClientPrefab == null)
            {
                Clients.Clear();
                ClientPrefab = this;
            }
            else
            {
                // Clones run setup here rather than waiting for Unity's own Start, because Awake
                // runs inside Instantiate while Start runs later. Without this, StateMachine would
                // still be null when AddTarget calls SetController right after cloning.
                Start();
                StateMachine.enabled = true;
            }
        }

        public override float Speed
        {
            get { return base.Speed; }
            set
            {
                base.Speed = value;
                // The animator gets the speed read back from base, not the raw value.
                StateMachine.SetFloat(floatSpeed, Speed);
            }
        }

        protected new void Start()
        {
            if (homePoint != null)
            {
                return;
            }
            StateMachine = GetComponentInChildren<Animator>();
            audioSorce = gameObject.AddComponent<AudioSource>();
            StartCoroutine(base.Start());

            // Vector3.back has zero x and y, so NextDirection sees a tie and sets y to
            // Mathf.Sign(0), which is 1.
            NextDirection(transform.position + Vector3.back);
            Speed = 0.0000001f;
        }

        public void MoveNearTo(IClientPlace target, Point clientPlase, float timeDelay)
        {
            StartMove(() => MoveNearTo(clientPlase), target, timeDelay);
        }

        public void MoveTo(IClientPlace target, Point clientPlase, float timeDelay)
        {
            StartMove(() => MoveTo(clientPlase), target, timeDelay);
        }

        private void StartMove(System.Action move, IClientPlace target, float timeDelay)
        {
            // Set before any delay, so a client waiting out its delay is not picked again by
            // AddTarget.
            IsFree = false;
            _target = target;

            Speed = RunSpeed;

            if (timeDelay > 0f)
            {
                StartCoroutine(CommonIncludes.DoAfterSeconds(timeDelay, move));
            }
            else
            {
                move();
            }
        }

        public void MoveClientHome(Point home)
        {
            SetVisibility(true);
            // With no target, Arrived takes the branch that frees the client.
            _target = null;
            Speed = RunSpeed;
            MoveTo(home);
        }

        public void SetWorkAnimation(string animationName)
        {
            // The argument is not read; the walking figure is hidden and ClientPlace shows a
            // seated figure in its place.
            SetVisibility(false);
        }

        protected override void Arrived()
        {
            Speed = 0.0000001f;
            if (_target != null)
            {
                _target.ArrivalClient(this);
            }
            else
            {
                StateMachine.Play("ResetAnimation");
                IsFree = true;
            }
        }

        /// <summary>
        /// Keeps only the dominant axis, and ties go to y. A dir of (3,-1) gives (1,0); a dir of
        /// (1,-2) gives (0,-1).
        /// </summary>
        public override void NextDirection(Vector3 nextPosition)
        {
            Vector3 dir = nextPosition - transform.position;
            Vector2 direction = Vector2.zero;
            if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
            {
                direction.x = Mathf.Sign(dir.x);
            }
            else
            {
                direction.y = Mathf.Sign(dir.y);
            }
            StateMachine.SetFloat(floatDirectionX, direction.x);
            StateMachine.SetFloat(floatDirectionY, direction.y);
        }

        internal RuntimeAnimatorController GetAnimatorController()
        {
            return StateMachine.runtimeAnimatorController;
        }
    }
}
