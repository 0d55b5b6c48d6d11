/*
 * Refills the counter on the same object a set number of times. After each DeltaTime wait, it
 * keeps trying to add deltaSize until the add is accepted, then waits until the count is back to 0
 * before the next wait.
 */
using System.Collections;
using UnityEngine;

namespace Interactable
{
    public class UseRegenerator : MonoBehaviour, IObjectComponent
    {
        [SerializeField]
        protected float DeltaTime = 60;
        [SerializeField]
        protected int count = 5;
        [SerializeField]
        protected int deltaSize = 1;
        protected UseCounter _useCounter;

        public void OnStartObject() {
            _useCounter = GetComponent<UseCounter>();
            if (_useCounter) {
                StartCoroutine(LiveCicle(count));
            }
        }

        protected virtual IEnumerator LiveCicle(int count) {
            yield return null;
            for (int i = 0; i < count; i++) {
                yield return new WaitForSeconds(DeltaTime);
                while (!_useCounter.AddUseCount(deltaSize)) {
                    yield return null;
                }
                while (_useCounter.UseCount > 0) {
                    yield return null;
                }
            }
        }
    }
}
