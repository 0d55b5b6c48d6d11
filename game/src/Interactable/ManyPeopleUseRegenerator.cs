/*
 * After each client leaves, takes the next animator from the list and starts another serving cycle
 * with it, so each listed animator brings one more client until the list is empty.
 */
using game;
using System.Collections.Generic;
using UnityEngine;

namespace Interactable
{
    public class ManyPeopleUseRegenerator : PeopleUseRegenerator
    {
        [SerializeField]
        private List<RuntimeAnimatorController> clientsAnimators;

        protected override void FreeClient() {
            base.FreeClient();
            if (clientsAnimators.Count > 0) {
                ClientAnimator = clientsAnimators[0];
                clientsAnimators.RemoveAt(0);
                StartCoroutine(LiveCicle(count));
            }
        }
    }
}
