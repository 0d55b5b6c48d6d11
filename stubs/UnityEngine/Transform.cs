// Stand-in for Unity's UnityEngine.Transform and RectTransform: the hierarchy (ordered children,
// parent, Find by name or a/b path) and the placement. World position is the parent's position plus
// the local one; rotation composes with the parent's; scale is kept as told.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get { return parentTransform != null ? parentTransform.position + localPosition : localPosition; }
            set { localPosition = parentTransform != null ? value - parentTransform.position : value; }
        }

        public Quaternion rotation
        {
            get { return parentTransform != null ? parentTransform.rotation * localRotation : localRotation; }
            set { localRotation = parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == parentTransform)
            {
                return;
            }
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            List<GameObject> before = Engine.ActiveSubtree(gameObject);
            Attach(newParent);
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRotation;
            }
            Engine.ActivityChanged(gameObject, before);
        }

        // Moves this under the new parent (last child) without sending messages.
        internal void Attach(Transform newParent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                // Unity keeps an object in its scene when it leaves its parent.
                Transform root = parentTransform;
                while (root.parentTransform != null)
                {
                    root = root.parentTransform;
                }
                gameObject.keepOnLoad = root.gameObject.keepOnLoad;
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        // As a RectTransform takes this one's place: the same parent, children and order.
        internal void TakeHierarchyOf(Transform old)
        {
            parentTransform = old.parentTransform;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            }
            children.AddRange(old.children);
            foreach (Transform child in children)
            {
                child.parentTransform = this;
            }
        }

        public void SetAsLastSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }

        // A child by name, or a descendant by an a/b path; inactive ones included.
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.Find(child => child.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }
    }

    // UI placement: anchoredPosition is the local position's x and y (anchors at the parent's pivot).
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
