/*
 * Holds a name and four public delegate lists that other components fill and read. At level start
 * it calls OnStartObject on every IObjectComponent on this object and on its direct children.
 */
using game;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Interactable
{
    public class InteractableObject : MonoBehaviour
    {

        public string Name;

        public readonly List<BoolDelegate> InteractionAllowedChecks = new List<BoolDelegate>();
        public readonly List<VoidDelegate> HandleInteractionDelegates = new List<VoidDelegate>();
        public readonly List<VoidDelegate> CancelInteractionDelegates = new List<VoidDelegate>();
        public readonly List<FloatDelegate> StageProgress = new List<FloatDelegate>();


        void Start()
        {

        }
        public void OnLevelStart()
        {
            Array.ForEach(GetComponents<IObjectComponent>(), c => c.OnStartObject());
            // Only direct children are visited, so a component on a grandchild gets no
            // OnStartObject call from here.
            for (int i = 0; i < transform.childCount; i++)
            {
                Array.ForEach(transform.GetChild(i).GetComponents<IObjectComponent>(), c => c.OnStartObject());
            }
        }
    }
}
