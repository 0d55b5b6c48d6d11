/*
 * Keeps at most one child UseCounter usable at a time. On every count change, it takes the first
 * counter with a positive UseCount as active, makes the other counters' MaxUseCount negative and
 * disables their colliders. When no counter is active, all counters get back positive MaxUseCount
 * and enabled colliders, and the BG child is shown. Start must subscribe OnIsotopCountChange to
 * each counter's UseCountChange list before any change is handled.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Interactable
{
    public class IsotopControler:MonoBehaviour
    {
        private List<UseCounter> Isotops = new List<UseCounter>();
        IEnumerator Start()
        {
            // The true argument also collects counters on inactive children.
            Isotops.AddRange(GetComponentsInChildren<UseCounter>(true));
            Isotops.ForEach(i=>i.UseCountChange.Add(OnIsotopCountChange));
            BgSpaceHolder = gameObject.transform.Find("BG")?.gameObject;
            // BG is activated only after one frame has passed.
            yield return null;
            if (BgSpaceHolder != null)
            {
                BgSpaceHolder.SetActive(true);
            }
        }

        private GameObject BgSpaceHolder;
        private bool IsReact = false;
        private void OnIsotopCountChange()
        {
            // Guards against re-entry: a nested call made while this one is running returns
            // immediately.
            if (IsReact)
            {
                return;
            }
            IsReact = true;
            UseCounter activeIsotop = Isotops.FirstOrDefault(i => i.UseCount > 0);
            if (BgSpaceHolder != null)
            {
                BgSpaceHolder.SetActive(activeIsotop == null);
            }

            Debug.Log(name + " isotop change " + (activeIsotop == null ? "empty" : activeIsotop.ToString()));
            if (activeIsotop == null)
            {
                // Mathf.Abs undoes the sign flip from the other branch and keeps the magnitude,
                // e.g. -3 becomes 3.
                Isotops.ForEach(i => i.MaxUseCount = Mathf.Abs(i.MaxUseCount));
                Isotops.ForEach(i => i.GetComponent<Collider2D>().enabled = true);
            }
            else
            {
                // The active counter is left as is; each other one becomes negative, e.g. 3
                // becomes -3, and an already negative value stays negative.
                Isotops.ForEach(i => { if (i != activeIsotop) i.MaxUseCount = -Mathf.Abs(i.MaxUseCount); });
                Isotops.ForEach(i => i.GetComponent<Collider2D>().enabled = i == activeIsotop);
            }
            IsReact = false;
        }
    }
}
