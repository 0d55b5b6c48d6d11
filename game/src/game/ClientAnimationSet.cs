/*
 * Asset listing character animator controllers from which each client group draws its looks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    [CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/SpawnClientAnimationSet", order = 1)]
    public class ClientAnimationSet : ScriptableObject
    {
        [SerializeField] protected List<RuntimeAnimatorController> CharacterAnimationControllers = new List<RuntimeAnimatorController>();

        /// <summary>
        /// Returns exactly count controllers when the list is non-empty. It first adds whole passes
        /// of the list in stored order, then a random distinct subset for the remainder. With 3
        /// controllers and count 7, it adds two full passes (6) and then 1 random pick. An empty
        /// list returns an empty result, and the Count &gt; 0 guard keeps the loop from running
        /// forever.
        /// </summary>
        public List<RuntimeAnimatorController> GetRandomAnimationControllers(int count)
        {
            List<RuntimeAnimatorController> res = new List<RuntimeAnimatorController>(count);
            while (CharacterAnimationControllers.Count > 0 && count >= CharacterAnimationControllers.Count)
            {
                res.AddRange(CharacterAnimationControllers);
                count -= CharacterAnimationControllers.Count;
            }
            if (count > 0)
                res.AddRange(CharacterAnimationControllers.OrderBy(x => Random.Range(0.0f, 1.0f)).Take(count));
            return res;
        }

        internal void Add(RuntimeAnimatorController clientAnimator)
        {
            CharacterAnimationControllers.Add(clientAnimator);
        }
    }
}
