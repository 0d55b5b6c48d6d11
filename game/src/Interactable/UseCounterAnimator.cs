/*
 * Samples an animation clip on this object, using the parent counter's use count as the time in
 * seconds. With Speed 0 or less, each change jumps straight to that time; otherwise the sample
 * slides there from the last sampled time over 1/Speed seconds.
 */
using UnityEngine;

namespace Interactable
{
    public class UseCounterAnimator : MonoBehaviour, IObjectComponent
    {
        [SerializeField]
        private AnimationClip AnimationClip;
        [SerializeField]
        private float Speed;
        /// <summary>
        /// Last sampled time, which is the starting point of the next slide.
        /// </summary>
        private float LastProgress;
        private UseCounter _useCounter;
        private Coroutine LastAnimation;
        public void OnStartObject() {
            _useCounter = transform.parent.GetComponent<UseCounter>();
            if (Speed <= 0) {
                Debug.Log(transform.parent.name);
                _useCounter.UseCountChange.Add(() => {
                    SetAninationProgress(_useCounter.UseCount);
                });
            }
            else {
                _useCounter.UseCountChange.Add(() => {
                    StartAnimationProgressTo(_useCounter.UseCount);
                });
            }
            SetAninationProgress(_useCounter.UseCount);
        }

        private void SetAninationProgress(float progress) {
            LastProgress = progress;
            AnimationClip.SampleAnimation(transform.gameObject, progress);
        }
        private void StartAnimationProgressTo(float destination) {
            // A new target interrupts the running slide, and the new slide starts from wherever
            // the old one had reached.
            if (LastAnimation != null) {
                StopCoroutine(LastAnimation);
            }
            LastAnimation = StartCoroutine(Animation(destination));
        }
        private System.Collections.IEnumerator Animation(float destination) {
            float startProgress = LastProgress;
            float t = 0;
            while (t < 1) {
                SetAninationProgress(Mathf.Lerp(startProgress, destination, t));
                yield return null;
                // Example: with Speed 2 the target is reached after about 0.5 s, and the call
                // after the loop lands exactly on it.
                t += Time.deltaTime * Speed;
            }
            SetAninationProgress(destination);
        }
    }
}
