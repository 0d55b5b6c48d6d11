/*
 * Runs a timed work action on a clicked object, either at once for the HERO type or through a
 * worker of another type. For other types, OnMouseDown queues the object with Worker.AddTarget,
 * AssignWorker sends the worker to PlacePos, and ArrivedWorker turns it, runs the same work
 * sequence and then releases it. OnStartObject must run before any click, because it caches the
 * components, click effect and audio source used later. The work sequence checks the use counter
 * and resource stock, plays sound, waits PreWorkTime with the clip, activates Output, spends one
 * resource, stops the timer and then waits WorkTime seconds.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using game;

namespace Interactable
{
    public class WorkerController:MonoBehaviour, IObjectComponent, IWorkerInteraction
    {
        [NonSerialized]
        public UnityEvent OnWorkStart = new UnityEvent();

        [SerializeField]
        private WorkerType workerType = WorkerType.HERO;
        [SerializeField]
        private float PreWorkTime;
        [SerializeField]
        private float WorkTime = 1;

        [SerializeField]
        private Sprite NeedResourse;
        [SerializeField]
        private AnimationClip WorkClip;

        [SerializeField]
        private AudioClip WorkAudioClip;
        private AudioSource AudioSource;

        public Point PlacePos;
        private ProcessTimer _processTimer;
        private UseCounter _useCounter;
        private Output _output;
        private SpriteRenderer _mainImage;
        private SimpleAnimator ImageAnimator;

        private ParticleSystem ClickFx;

        public void OnStartObject()
        {
            // PlacePos is the first neighbour of the waypoint nearest this object, the spot a
            // worker is sent to.
            PlacePos = CWaypoints.Instance.GetNearPoint(transform.position).neighbours[0];


            _processTimer = GetComponent<ProcessTimer>();
            _useCounter = GetComponent<UseCounter>();
            _output = GetComponent<Output>();
            _mainImage = transform.Find("main_image").GetComponentInChildren<SpriteRenderer>();
            ClickFx = transform.Find("ClickFx")?.GetComponent<ParticleSystem>();
            // When there is no ClickFx child with a ParticleSystem, a copy of LevelController's
            // DefaultFx is made a child, so OnMouseDown always has one to play.
            if (ClickFx == null)
            {
                ClickFx = Instantiate(LevelController.Instance.DefaultFx, transform, false);
            }

            if (WorkClip != null)
            {
                ImageAnimator = transform.Find("main_image").gameObject.AddComponent<SimpleAnimator>();
                ImageAnimator.Instance(WorkClip);
                // Progress starts at the clip's full length rather than zero.
                ImageAnimator.SetAnimationProgress(WorkClip.length);
            }

            AudioSource = gameObject.AddComponent<AudioSource>();
            if (WorkAudioClip == null)
            {
                // Falls back to the sound manager's StartWorkingObject clip when none is set in
                // the inspector.
                WorkAudioClip = CSoundManager.GetSoundManagerConfig().StartWorkingObject;
            }
        }

        public void OnMouseDown()
        {
            // Clicks are ignored while the use counter is not ready, or while the timer is in any
            // state other than STEADY. A component that is absent skips its check.
            if (_useCounter && !_useCounter.IsReady()) return;
            if (_processTimer && _processTimer.State != ProcessTimerState.STEADY) return;
            _processTimer?.PausePlayTimer();
            ClickFx.Play();
            ClickFx.GetComponent<ClipPlayer>().Play();
            // Non-HERO types only queue this object here, and the work starts later from
            // ArrivedWorker.
            if (workerType != WorkerType.HERO)
            {
                Worker.AddTarget(this, workerType);
            }
            else
            {
                StartCoroutine(WorkInProgress());
            }
        }

        public void AssignWorker(Worker w)
        {
            w.MoveWorkTo(PlacePos);
        }
        public void ArrivedWorker(Worker w)
        {
            // The worker faces a point one unit along Vector3.back from this object.
            w.NextDirection(transform.position + Vector3.back);
            w.SetWorkAnimation();
            StartCoroutine(WorkerControling(w));
        }
        IEnumerator WorkerControling(Worker w)
        {

            yield return WorkInProgress();

            // StopWorking runs after the sequence ends, including on any early exit, so the worker
            // is released either way.
            w?.StopWorking(this);
        }
        protected virtual IEnumerator WorkInProgress()
        {
            // 0. Check isotop and Left Resourse
            if (_useCounter && !_useCounter.IsReady())
            {
                // Each early exit calls PausePlayTimer again, after OnMouseDown already called it
                // before the work started.
                _processTimer?.PausePlayTimer();
                yield break;
            }
            // A null NeedResourse skips the stock check.
            if (NeedResourse && LevelController.Instance.GetResourceCount(NeedResourse) <= 0)
            {
                _processTimer?.PausePlayTimer();
                yield break;
            }

            CSoundManager.StartSound(this, AudioSource, WorkAudioClip);
            //2. Time Prework
            if (PreWorkTime > 0)
            {
                if (ImageAnimator != null)
                {
                    // Output.Check only runs when a work clip created an animator. Without one,
                    // the pre-work wait happens with no check.
                    if (!_output.Check())
                    {
                        _processTimer?.PausePlayTimer();
                        yield break;
                    }
                    // The argument is clip length divided by PreWorkTime, e.g. a 2 s clip with
                    // PreWorkTime 4 gives 0.5.
                    ImageAnimator.PlayOnce(WorkClip.length / PreWorkTime);
                }
                OnWorkStart.Invoke();
                yield return new WaitForSeconds(PreWorkTime);
            }

            //4. Check Output Completed and Use resourse
            if (!_output.Activate())
            {
                _processTimer?.PausePlayTimer();
                yield break;
            }
            // One resource is taken only after Output.Activate succeeds.
            LevelController.Instance.AddResource(NeedResourse, -1);
            _processTimer?.StopTimer();
            //5. Time work
            float t = 0;
            // t grows by deltaTime/WorkTime each frame, so the loop lasts about WorkTime seconds,
            // e.g. WorkTime 2 at 0.02 s frames takes 100 frames.
            while (t < 1)
            {
                yield return null;
                t += Time.deltaTime / WorkTime;
            }
        }

        /// <summary>
        /// Replaces the inspector timings. The new values are read on the next WorkInProgress run.
        /// </summary>
        public void SetWorkTime(float preWorkTime, float workTime)
        {
            PreWorkTime = preWorkTime;
            WorkTime = workTime;
        }
    }
}
