/*
 * Plays one AnimationClip on its GameObject by sampling it frame by frame in a coroutine, without
 * an Animator state machine. Instance must be called first to set the clip.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class SimpleAnimator : MonoBehaviour
    {
        private AnimationClip Clip;
        private Coroutine PlayCoroutine;

        public void Instance(AnimationClip _clip)
        {
            Clip = _clip;
            if (GetComponent<Animator>() == null)
            {
                gameObject.AddComponent<Animator>();
            }
        }

        public void SetAnimationProgress(float progress)
        {
            // progress is the time in seconds into the clip, not a fraction from 0 to 1.
            Clip.SampleAnimation(gameObject, progress);
        }

        public void PlayOnce(float speed = 1)
        {
            if (PlayCoroutine != null)
                StopCoroutine(PlayCoroutine);
            PlayCoroutine = StartCoroutine(Play(speed));
        }

        private IEnumerator Play(float speed)
        {
            // At speed 2, a 2-second clip finishes in about 1 second. The loop stops short of the
            // end, so the last pose is sampled explicitly.
            for (float progress = 0; progress < Clip.length; progress += Time.deltaTime * speed)
            {
                SetAnimationProgress(progress);
                yield return null;
            }
            SetAnimationProgress(Clip.length);
        }
    }
}
