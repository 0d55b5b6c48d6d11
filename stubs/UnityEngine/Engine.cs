// Stand-in for the Unity player loop: the live objects and scripts, the messages Unity sends them
// (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy) in Unity's order,
// coroutine stepping and end-of-frame destruction. EngineDriver advances it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static int frameCount;

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static GameObject[] AllObjects()
        {
            return objects.ToArray();
        }

        // Components of the given type on active objects, in creation order.
        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed && go.activeInHierarchy)
                    {
                        yield return c;
                    }
                }
            }
        }

        // ---- messages ----

        // A parameterless method of that name on the type or its bases, private ones included.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                }
                methods[key] = found;
            }
            return found;
        }

        // Sends a message as Unity does: an exception is logged and the game goes on.
        internal static void Send(MonoBehaviour b, string message)
        {
            MethodInfo method = FindMethod(b.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(b, null);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(b, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static bool Alive(MonoBehaviour b)
        {
            return !b.destroyed && b.owner != null && !b.owner.destroyed;
        }

        // On an active object: Awake the first time, then OnEnable if enabled.
        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (Alive(b) && b.enabled && b.owner.activeInHierarchy && !b.enableSent)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour b)
        {
            b.enableSent = false;
            Send(b, "OnDisable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (c.owner.activeInHierarchy)
                {
                    Wake(b);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour b) || !b.awoken || !Alive(b) || !b.owner.activeInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Wake(b);
            }
            else if (b.enableSent)
            {
                Disable(b);
            }
        }

        // The object and its descendants, parents first.
        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Transform child in list[i].transform.children)
                {
                    list.Add(child.gameObject);
                }
            }
            return list;
        }

        internal static List<GameObject> ActiveSubtree(GameObject root)
        {
            return Subtree(root).FindAll(go => go.activeInHierarchy);
        }

        // After SetActive or a new parent: Awake/OnEnable for what became active, OnDisable (and an
        // end to its coroutines) for what became inactive.
        internal static void ActivityChanged(GameObject root, List<GameObject> activeBefore)
        {
            foreach (GameObject go in Subtree(root))
            {
                bool was = activeBefore.Contains(go);
                if (go.activeInHierarchy == was || go.destroyed)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || !Alive(b))
                    {
                        continue;
                    }
                    if (!was)
                    {
                        if (go.activeInHierarchy)
                        {
                            Wake(b);
                        }
                    }
                    else
                    {
                        if (b.enableSent)
                        {
                            Disable(b);
                        }
                        StopCoroutines(b, co => true);
                    }
                }
            }
        }

        // ---- the frame ----

        // One frame after the clock moved: Start for new scripts, the input's events, then the loop.
        internal static void RunFrame(Action input)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            input();
            // FixedUpdate runs exactly once per frame here, whatever the time step, whereas Unity
            // runs it zero or more times per frame to keep its fixed rate. Unity also sends
            // LateUpdate after Update, which this loop never sends.
            Call("FixedUpdate");
            Call("Update");
            StepCoroutines();
            DestroyDue();
        }

        static bool Runs(MonoBehaviour b)
        {
            return Alive(b) && b.awoken && b.enabled && b.owner.activeInHierarchy;
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Runs(b))
                {
                    Send(b, message);
                }
            }
        }

        // Messages to every live script, e.g. OnApplicationQuit.
        internal static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (Alive(b) && b.awoken)
                {
                    Send(b, message);
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.owner.activeInHierarchy || !Alive(owner))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == (object)owner && which(co))
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
            }
        }

        // Runs the routine to its next yield; nested routines run inside it.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    break;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    break;
                }
                if (co.done)
                {
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.Wait(top.Current);
                return;
            }
            coroutines.Remove(co);
            // A routine that waited for this one goes on at once, as in Unity.
            foreach (Coroutine waiter in coroutines.ToArray())
            {
                if (waiter.waitFor == co && waiter.yieldFrame != frameCount)
                {
                    Advance(waiter);
                }
            }
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.Ready())
                {
                    Advance(co);
                }
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.exactTime + delay));
        }

        static void DestroyDue()
        {
            foreach (KeyValuePair<Object, double> entry in pendingDestroys.ToArray())
            {
                if (entry.Value <= Time.exactTime + 1e-6)
                {
                    pendingDestroys.Remove(entry);
                    if (entry.Key)
                    {
                        DestroyNow(entry.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                DestroyObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.owner.components.Remove(c);
            }
            else
            {
                // A destroyed Object that is neither a GameObject nor a Component, such as a
                // ScriptableObject, is only flagged here, whereas Unity sends it OnDisable and
                // OnDestroy.
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.enableSent)
                {
                    Disable(b);
                }
                StopCoroutines(b, co => true);
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        static void DestroyObject(GameObject root)
        {
            List<GameObject> tree = Subtree(root);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour b && b.enableSent)
                    {
                        Disable(b);
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                go.destroyed = true;
                objects.Remove(go);
            }
            Transform parent = root.transform.parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.children.Remove(root.transform);
            }
        }

        // Everything not kept by DontDestroyOnLoad (a scene change); everything at all on a reset.
        internal static void DestroyScene(bool all)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && (all || !go.keepOnLoad))
                {
                    DestroyObject(go);
                }
            }
        }

        internal static void Reset()
        {
            DestroyScene(true);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            frameCount = 0;
        }
    }
}
