/*
 * Drives a seated-client figure. Instantiate binds it once to a Point and hides it, Play shows it
 * with a given controller and arrival trigger, Next advances it with a trigger, and Stop resets
 * the pose and hides it again.
 */
using UnityEngine;

namespace game
{
    public class SitClient : MonoBehaviour
    {
        private const string TriggerNextAnimation = "Next";
        private const string FloatSitDirection = "SitDirection";
        private const string ResetAnimation = "ResetAnimation";

        public Point Position { get; private set; }

        private Animator ClientAnimator;
        private float SitDirection;

        public void Instantiate(Point position)
        {
            // Repeated calls are ignored once a Point is bound.
            if (Position != null)
                return;
            Position = position;
            ClientAnimator = GetComponent<Animator>();
            // The authored x scale is kept as SitDirection for the animator, and the transform's
            // scale is reset to one.
            SitDirection = transform.localScale.x;
            transform.localScale = Vector3.one;
            gameObject.SetActive(false);
        }

        public void Play(RuntimeAnimatorController clientAnimatorController, string arrivedAnimation)
        {
            ClientAnimator.runtimeAnimatorController = clientAnimatorController;
            gameObject.SetActive(true);
            ClientAnimator.SetTrigger(arrivedAnimation);
            ClientAnimator.SetFloat(FloatSitDirection, SitDirection);
        }

        internal void Next()
        {
            ClientAnimator.SetTrigger(TriggerNextAnimation);
        }

        internal void Stop()
        {
            ClientAnimator.Play(ResetAnimation);
            // Two Update(0) calls evaluate the Animator without advancing time, after switching to
            // ResetAnimation and before the object is deactivated.
            ClientAnimator.Update(0);
            ClientAnimator.Update(0);
            gameObject.SetActive(false);
        }
    }
}
