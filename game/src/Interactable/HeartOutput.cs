/*
 * An Output whose activation grants a bonus and an award step instead of a resource, consumes the
 * object's use, and can pass one use to the first dependent object after a delay.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Interactable
{
    public class HeartOutput : Output
    {
        [SerializeField]
        protected string HeartText;
        protected InteractableObject _interactableObject;
        public override void OnStartObject() {
            base.OnStartObject();
            _interactableObject = GetComponent<InteractableObject>();
        }
        /// <summary>
        /// Returns true without checking anything itself, because Check gates it. Count serves as
        /// the delay in seconds before the next object gets its use.
        /// </summary>
        public override bool Activate() {
            game.LevelController.Instance.AddBonus(HeartText, transform.position);
            game.AwardController.Instance.AddProgress(_interactableObject.Name, 1);
            _useCounter?.Decreas();
            if (DependedObjects.Length > 0 && DependedObjects[0] != null) {
                StartCoroutine(ActivateNextObject(DependedObjects[0], Count));
            }
            return true;
        }

        protected IEnumerator ActivateNextObject(UseCounter nextObject, int count) {
            yield return new WaitForSeconds(count);
            nextObject.AddUseCount(1);
        }
        /// <summary>
        /// Unlike the base, makes no level resource check when there are no dependents.
        /// </summary>
        public override bool Check() {
            if (DependedObjects.Length > 0 && DependedObjects[0] != null) {
                return DependedObjects.Any(o => o.AddUseCount(-Count));
            }
            if (_useCounter && _useCounter.UseCount <= 0) {
                return false;
            }
            return true;
        }
    }
}
