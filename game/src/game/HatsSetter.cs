/*
 * Plays a hat animation on Animator layer 1, chosen by GameController.CurrentSettingIndex but
 * forced to no_hat for levels up to 5. The component then destroys itself so this runs once.
 */
using UnityEngine;

namespace game
{
    [RequireComponent(typeof(Animator))]
    public class HatsSetter : MonoBehaviour
    {
        internal void SetHat()
        {
            var layerIndex = 1;
            var animationClip = new string[] { "default_hat", "cowboy_hat", "soloma_hat", "green_hat", "feska_hat", "flower_hat", "no_hat" };
            var animator = GetComponent<Animator>();
            var index = GameController.CurrentSettingIndex;
            if (GameController.CurrentLevelNumber <= 5)
                index = 6;
            animator.Play(animationClip[index], layerIndex);
            Destroy(this);

        }
    }
}
