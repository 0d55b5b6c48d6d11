/*
 * Tutorial hints form a linked chain through NextHint. Each hint's Awake marks its successor
 * inactive, so only the chain head stays visible after Start. GoNextHint on an active hint hides
 * it and shows the next one unless a condition blocks it. On an inactive hint it passes the call
 * down the chain, returning true once the chain is used up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using game;
using UnityEngine.Serialization;

namespace game
{
    public class CTutorialHint : MonoBehaviour {

        [SerializeField]
        protected CTutorialHint NextHint;

        [SerializeField]
        private Sprite NeedToEnd;

        protected bool isActive = true;

        private delegate void SimpleDelegate();

        void Awake()
        {
            if (NextHint)
            {
                NextHint.SetChainParent(); 
            }
        }

        public void SetChainParent()
        {
            isActive = false;
        }


        void Start()
        {
            SelfShow(isActive);
        }

        protected void ChainStartNext()
        {
            NextHint?.ChainStart();
        }


        void ChainStart()
        {
            // The hint is shown before the coroutine starts because StartCoroutine needs an active
            // object. A hint with no successor then hides itself after 10 seconds.
            SelfShow(true);

            if (NextHint == null)
            {
                StartCoroutine(AutoSelfHide());
            }
        }

        IEnumerator AutoSelfHide()
        {
            yield return new WaitForSeconds(10f);
            GoNextHint();
        }



        protected void SelfShow(bool isOn)
        {
            gameObject.SetActive(isOn);
            isActive = isOn;
        }

        public virtual bool GoNextHint()
        {
            if (isActive)
            {

                // Blocked while the level holds none of the NeedToEnd resource. Returning false
                // leaves the hint showing and stops CTutorialControl's loop for this frame.
                if (NeedToEnd != null && LevelController.Instance.GetResourceCount(NeedToEnd) <= 0)
                    return false;

                SelfShow(false);
                ChainStartNext();
                return true;
            }

            return NextHint ? NextHint.GoNextHint() : true;
        }
    }



    public class ObjectWatchingTutorialHint : CTutorialHint
    {
        [SerializeField]
        private Interactable.UseCounter InteractableObject;

        [SerializeField]
        private int TargetCount;

        /// <summary>
        /// Advances only once the watched object has been used and, when TargetCount is nonzero,
        /// only when UseCount equals it exactly.
        /// </summary>
        public override bool GoNextHint()
        {
            if(isActive)
            {
                if (InteractableObject.UseCount <= 0)
                    return false;

                if (TargetCount != 0 && InteractableObject.UseCount != TargetCount)
                    return false;

                SelfShow(false);
                ChainStartNext();
                return true;
            }

            return NextHint ? NextHint.GoNextHint() : true;
        }
    }
}
