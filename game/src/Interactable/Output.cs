/*
 * Turns a ready object into a resource: Check tests whether it can be used, and Activate carries
 * it out. With a dependent UseCounter, the resource is flown to the first one that accepts it and
 * is added there when the flight ends. With no dependents, it goes into the level's resource
 * store. In both cases the object's own counter is decreased.
 */
using System.Linq;
using UnityEngine;

namespace Interactable
{
    public class Output : MonoBehaviour, IObjectComponent
    {
        [SerializeField]
        protected int Count = 1;
        [SerializeField]
        private Sprite Resourse;
        [SerializeField]
        protected UseCounter[] DependedObjects = new UseCounter[1];

        protected UseCounter _useCounter;
        private GameObject resourseAnimation;

        /// <summary>
        /// Creates a hidden child sprite used only for the flight animation, and registers the
        /// configured resource with the level.
        /// </summary>
        public virtual void OnStartObject() {
            _useCounter = GetComponent<UseCounter>();
            resourseAnimation = new GameObject("res");
            resourseAnimation.AddComponent<SpriteRenderer>().sprite = Resourse;
            resourseAnimation.SetActive(false);
            resourseAnimation.transform.parent = transform;
            game.LevelController.Instance.AddExistResourse(Resourse);
        }

        /// <summary>
        /// Called from counter change callbacks, so the output follows what the counter currently
        /// shows.
        /// </summary>
        public void SetResourse(Sprite res, int count) {
            Resourse = res;
            Count = count;
        }

        public virtual bool Check() {
            // Each dependent is probed with a negative add, which leaves its count unchanged.
            if (DependedObjects.Length > 0 && DependedObjects[0] != null) {
                return DependedObjects.Any(o => o.AddUseCount(-Count));
            }
            if (_useCounter && _useCounter.UseCount <= 0) {
                return false;
            }
             // The same call with 0 that Activate makes before it adds 1.
             return game.LevelController.Instance.AddResource(Resourse, 0);

        }
        public virtual bool Activate() {
         
            if (DependedObjects.Length > 0 && DependedObjects[0] != null) {
                var AcceptedObjects = DependedObjects.FirstOrDefault(o => o.AddUseCount(-Count));
                if (AcceptedObjects == null) {
                    return false;
                }
                // Copied before Decreas because the counter's change callbacks may overwrite
                // Resourse and Count through SetResourse; a FlagUseCounter, for example, resets to
                // 0 and passes count 0.
                var res = Resourse;
                int count = Count;
                _useCounter?.Decreas();
                StartCoroutine(StartFlyAnimation(AcceptedObjects, res, count));

                return true;
            }
            if (_useCounter && _useCounter.UseCount <= 0) {
                return false;
            }
            if (!game.LevelController.Instance.AddResource(Resourse, 0)) {
                return false;
            }

            Debug.Log(name + " AddResource " + Resourse.name);
            game.LevelController.Instance.AddResource(Resourse, 1);

            _useCounter?.Decreas();
            return true;
        }
        private System.Collections.IEnumerator StartFlyAnimation(UseCounter AcceptedObject, Sprite res, int _count) {
            resourseAnimation.transform.localPosition = Vector3.zero;
            var aP = AcceptedObject.transform.position + Vector3.back * 0.1f;
            if (res) {
                resourseAnimation.GetComponent<SpriteRenderer>().sprite = res;
            }
            resourseAnimation.SetActive(true);
            yield return game.MoveCurves.Parabola(resourseAnimation.transform, aP, 0.4f, true);
            resourseAnimation.SetActive(false);
            
            // The real add happens only after landing; the earlier call in Activate was a probe.
            AcceptedObject.AddUseCount(_count);
        }
    }
}
