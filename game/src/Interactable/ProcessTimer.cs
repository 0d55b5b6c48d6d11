/*
 * Runs a three-stage timer (warm-up, steady, cool-down) for the counter on the same object.
 * Progress runs from 0 to 3, one unit per stage, and drives both the main image's animation and
 * the RotationTimeBar. State steps up once per stage and returns to IDLE when the timer stops.
 * When the steady stage ends, the counter is decreased and the overflow object gets one use, and a
 * negative steady or cool-down time ends the run early with State left non-IDLE.
 */
using game;
using System.Collections;
using UnityEngine;

namespace Interactable
{
    public class ProcessTimer : MonoBehaviour, IObjectComponent
    {
        /// <summary>
        /// Length of one stage in progress units, so stage k spans k to k+1.
        /// </summary>
        private static float StatesPart = 1;
        [SerializeField]
        private float WarmingUpTime = 5.0f;

        [SerializeField]
        private float SteadiTime = 5.0f;

        [SerializeField]
        private float CoolDownTime = 5.0f;
        [SerializeField]
        private AnimationClip AnimationClip;
        [SerializeField]
        private UseCounter OverflowObject;
        
        [SerializeField]
        private AudioClip EndCookingAudioClip;
        [SerializeField]
        private AudioClip StartCookingAudioClip;
        [SerializeField]
        private AudioClip FireCookingAudioClip;
        private AudioSource EndCookingAudioSource;
        private AudioSource StartCookingAudioSource;
        private AudioSource FireCookingAudioSource;
        /// <summary>
        /// Non-null while a run is in progress; StartTimer does nothing while it is set.
        /// </summary>
        Coroutine _timerWork;

        bool IsPause;
        /// <summary>
        /// Time spent in the current stage. Any overshoot past a stage's length carries into the
        /// next stage.
        /// </summary>
        float timerTime;

        private SimpleAnimator ImageAnimator;

        private UseCounter _useCounter;
        private RotationTimeBar _rotationTimeBar;

        public ProcessTimerState State { get; set; } = ProcessTimerState.IDLE;

        public void OnStartObject() {
            _useCounter = GetComponent<UseCounter>();
            _rotationTimeBar = GetComponentInChildren<RotationTimeBar>();
            ImageAnimator = transform.Find("main_image").gameObject.AddComponent<SimpleAnimator>();
            ImageAnimator.Instance(AnimationClip);
            if (OverflowObject) {
                _rotationTimeBar.SetSecondStageLineColor(Color.yellow);
            }

            // Sets State to IDLE and shows the end frame, progress 3, which also hides the bar.
            StopTimer();

            EndCookingAudioSource = gameObject.AddComponent<AudioSource>();
            StartCookingAudioSource = gameObject.AddComponent<AudioSource>();
            FireCookingAudioSource = gameObject.AddComponent<AudioSource>();
            if(EndCookingAudioClip==null) {
                EndCookingAudioClip = CSoundManager.GetSoundManagerConfig().EndCookingFood;
            }
            
        }

        public void StartTimer() {
            if (_timerWork != null) {
                return;
            }
            _timerWork = StartCoroutine(TimerWork());
        }
        public void PausePlayTimer() {
            IsPause = !IsPause;
        }

        public void StopTimer() {
            State = ProcessTimerState.IDLE;
            SetAnimation(StatesPart * 3);
            if (_timerWork == null) {
                return;
            }
            StopCoroutine(_timerWork);
            _timerWork = null;
        }
        public void SetTimeToStates(float warm, float steady, float coolDown) {
            WarmingUpTime = warm;
            SteadiTime = steady;
            CoolDownTime = coolDown;
        }
        public void RestartTimer() {
            StopTimer();
            StartTimer();
        }
        private IEnumerator TimerWork() {
            // Each run starts unpaused and from zero, whatever PausePlayTimer left behind.
            IsPause = false;
            timerTime = 0;
            Debug.Log(name + " WarmingUpTime");
            CSoundManager.StartSound(this, StartCookingAudioSource, StartCookingAudioClip);
            SetAnimation(0);
            yield return NextStateCountDown(WarmingUpTime, 0);
            CSoundManager.StartSound(this, EndCookingAudioSource, EndCookingAudioClip);
            // With a negative steady time, the run stops after warm-up: State advances once more,
            // the bar is hidden, and _timerWork stays set. The counter therefore keeps refusing
            // adds, and StartTimer does nothing, until StopTimer or RestartTimer is called.
            if (SteadiTime < 0) {
                State++;
                timerTime += StatesPart * 0.5f;
                _rotationTimeBar?.SetRotation(StatesPart * 3);
                yield break;
            }
            Debug.Log(name + " SteadiTime");
            yield return NextStateCountDown(SteadiTime, StatesPart);

            if (CoolDownTime < 0) {
                _rotationTimeBar?.SetRotation(StatesPart * 3);
                yield break;
            }
            // Reached only when the steady stage completes and the cool-down time is not negative.
            _useCounter?.Decreas();
            OverflowObject?.AddUseCount(1);

            CSoundManager.StartSound(this, FireCookingAudioSource, FireCookingAudioClip);
            Debug.Log(name + " CoolDownTime");
            yield return NextStateCountDown(CoolDownTime, StatesPart * 2);


            Debug.Log(name + " StopTime");
            StopTimer();
        }

        /// <summary>
        /// Advances State on entry, then on each unpaused frame feeds progress base +
        /// elapsed/stateTime. Example: with stateTime 5 and base 1, at 2.5 s the progress is 1.5;
        /// if the last frame ends at 5.02 s, 0.02 s carries into the next stage.
        /// </summary>
        private IEnumerator NextStateCountDown(float stateTime, float statteParts) {
            State++;
            while (timerTime < stateTime) {
                if (!IsPause) {
                    SetAnimation(statteParts + StatesPart * timerTime / stateTime);
                    timerTime += Time.deltaTime;
                }
                yield return null;
            }
            // Shows the exact end of the stage, since the last frame of the loop shows a value
            // below it.
            SetAnimation(statteParts + StatesPart);
            timerTime -= stateTime;
        }

        private void SetAnimation(float t) {
            if (AnimationClip) {
                // Spreads the 0 to 3 progress over the clip. A 6 s clip gives speed 2, so progress
                // 3 samples at 6 s; clips of 3 s or less use speed 1.
                float speed = Mathf.Max(AnimationClip.length / 3, 1);
                ImageAnimator.SetAnimationProgress(t * speed);
            }
            _rotationTimeBar?.SetRotation(t);
        }
    }
}
