/*
 * Holds a clamped use count for an interactive object and notifies listeners when it changes.
 * Every write goes through UseCountSet, which clamps the value, runs the UseCountChange callbacks
 * on a real change, and enables the click collider only while IsReady holds. AddUseCount refuses
 * while the process timer runs or the count is full, and starts the timer before adding.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Interactable
{
    public class UseCounter : MonoBehaviour, IObjectComponent
    {
        /// <summary>
        /// Ссылки на действия при изменении поля <see cref="UseCount"/>
        /// </summary>
        [HideInInspector]
        public readonly List<VoidDelegate> UseCountChange = new List<VoidDelegate>();

        [SerializeField]
        protected int _useCount;
        [SerializeField]
        private int _maxUseCount = 1;

        public int UseCount {
            get => _useCount;
            set {
                UseCountSet(value);
            }
        }

        public int MaxUseCount {
            get => _maxUseCount;
            set {
                _maxUseCount = value;
                // Writes the current count back so it is clamped to the new maximum; for example,
                // lowering the maximum from 3 to 1 at count 3 yields 1 and fires the callbacks.
                UseCount = UseCount;
            }
        }
        protected ProcessTimer processTimer;
        protected Collider2D ClickCollider;

        public void OnStartObject() {
            processTimer = GetComponent<ProcessTimer>();
            ClickCollider = GetComponent<Collider2D>();
            // Reapplies the serialized count so that the clamp and the collider state match it.
            UseCountSet(_useCount);
        }

        protected virtual void UseCountSet(int count) {
            int useCountBuffer = _useCount;
            _useCount = Math.Max(0, Math.Min(count, MaxUseCount));
            if (_useCount != useCountBuffer) {
                UseCountChange.ForEach(c => c());
            }
            GetComponent<Collider2D>().enabled = IsReady();
        }
        public virtual bool IsReady() {
            return UseCount > 0;
        }
        public virtual bool AddUseCount(int add) {
            if (processTimer && processTimer.State != ProcessTimerState.IDLE) {
                return false;
            }
            // A full counter plays the first child particle system and refuses.
            if (UseCount >= MaxUseCount) {

                GetComponentInChildren<ParticleSystem>().Play();
                return false;
            }
            // Zero or negative adds are probes: they report true without changing the count.
            if (add <= 0) {
                return true;
            }

            if (processTimer) {
                processTimer.StartTimer();
            }
            // Overshoot is clamped: with maximum 1 and count 0, adding 5 gives 1.
            UseCount += add;
            Debug.Log(name + " AddCountTo " + UseCount);
            return true;
        }

        public virtual void Decreas() {
            UseCount--;
            Debug.Log(name + " DecreasCountTo " + UseCount);
        }
    }
}
