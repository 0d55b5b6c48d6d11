// Engine driver: the host's side of the Unity stand-in. In a Unity game the engine is the host: it
// loads scenes, runs the player loop and turns the player's mouse and keys into messages. Here the
// host (the example app, the tests) plays that part through this class:
//   RegisterScene / LoadFirstScene   the scenes' content (built in code) and the app start;
//   Frame / Run / RunUntil           the player loop, one frame of dt unscaled seconds at a time;
//   Click / PointerEnter / PointerExit / PressKey   the player's mouse and keyboard;
//   SetField / GetField              serialized fields by name, as Unity's scene loading sets them;
//   AddPersistentListener            a call wired in the inspector, kept by the copies of its object;
//   DataPath / PersistentDataPath    where the game data is read and saved data goes;
//   Reset                            a fresh engine (between tests).
// One frame: scene loads that are due, Start for new scripts, pointer events, FixedUpdate, Update,
// coroutines, then the destroys that are due.
using System;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineDriver
    {
        const float DefaultStep = 1f / 30;

        static GameObject hovered;

        public static string DataPath
        {
            set { Application.dataFolder = value; }
        }

        public static string PersistentDataPath
        {
            set { Application.persistentFolder = value; }
        }

        // Destroys every object and starts the clock and input afresh; scene builders are kept.
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            hovered = null;
            Application.quit = false;
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        public static void LoadFirstScene(string name)
        {
            SceneManager.Load(name);
        }

        public static void Frame(float dt = DefaultStep)
        {
            Frame(dt, null);
        }

        static void Frame(float dt, Action pointer)
        {
            if (Application.quit)
            {
                return;
            }
            Engine.frameCount++;
            Time.Advance(dt);
            SceneManager.Update();
            Engine.RunFrame(() =>
            {
                pointer?.Invoke();
                if (hovered)
                {
                    MouseMessage(hovered, "OnMouseOver");
                }
            });
            Input.EndFrame();
        }

        public static void Run(float seconds, float dt = DefaultStep)
        {
            for (float elapsed = 0; elapsed + dt / 2 < seconds; elapsed += dt)
            {
                Frame(dt);
            }
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds, float dt = DefaultStep)
        {
            for (float elapsed = 0; elapsed + dt / 2 < maxSeconds; elapsed += dt)
            {
                if (done())
                {
                    return true;
                }
                Frame(dt);
            }
            return done();
        }

        // ---- serialized fields ----

        public static void SetField(object target, string field, object value)
        {
            FindField(target, field).SetValue(target, value);
        }

        public static T GetField<T>(object target, string field)
        {
            return (T)FindField(target, field).GetValue(target);
        }

        // `call` is a method of a scene object without arguments (a method group): the event keeps its
        // target and name with its serialized data, so a copy by Instantiate calls the target's copy.
        public static void AddPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentCall((Object)call.Target, call.Method.Name);
        }

        static FieldInfo FindField(object target, string name)
        {
            return Resources.FindField(target.GetType(), name, false)
                ?? throw new ArgumentException(target.GetType().Name + " has no field '" + name + "'");
        }

        // ---- the player's mouse and keys ----

        // A press in one frame and the release in the next, over the object: the pointer's enter and
        // exit, a collider's OnMouse* messages, then a Button's onClick or a Toggle's flip.
        public static void Click(GameObject go)
        {
            bool wasHovered = hovered == go;
            Input.held[0] = true;
            Frame(DefaultStep, () =>
            {
                if (!wasHovered)
                {
                    Enter(go);
                }
                MouseMessage(go, "OnMouseDown");
            });
            Input.held[0] = false;
            Input.released[0] = true;
            Frame(DefaultStep, () =>
            {
                MouseMessage(go, "OnMouseUp");
                MouseMessage(go, "OnMouseUpAsButton");
                Button button = go.GetComponent<Button>();
                if (Reachable(button) && button.interactable)
                {
                    button.onClick.Invoke();
                }
                Toggle toggle = go.GetComponent<Toggle>();
                if (Reachable(toggle) && toggle.interactable)
                {
                    toggle.isOn = !toggle.isOn;
                }
                if (!wasHovered)
                {
                    MouseMessage(go, "OnMouseOver");
                    Exit(go);
                }
            });
        }

        public static void PointerEnter(GameObject go)
        {
            Frame(DefaultStep, () => Enter(go));
        }

        public static void PointerExit(GameObject go)
        {
            Frame(DefaultStep, () => Exit(go));
        }

        // The key is down for one frame (Input.GetKeyDown), which runs.
        public static void PressKey(KeyCode key)
        {
            Input.pressed.Add(key);
            Frame();
        }

        static void Enter(GameObject go)
        {
            if (hovered && hovered != go)
            {
                Exit(hovered);
            }
            hovered = go;
            Trigger(go, EventTriggerType.PointerEnter);
            MouseMessage(go, "OnMouseEnter");
        }

        static void Exit(GameObject go)
        {
            if (hovered == go)
            {
                hovered = null;
            }
            Trigger(go, EventTriggerType.PointerExit);
            MouseMessage(go, "OnMouseExit");
        }

        static bool Reachable(Behaviour b)
        {
            return b != null && b.isActiveAndEnabled;
        }

        static void Trigger(GameObject go, EventTriggerType type)
        {
            if (!go)
            {
                return;
            }
            foreach (EventTrigger trigger in go.GetComponents<EventTrigger>())
            {
                if (Reachable(trigger))
                {
                    foreach (EventTrigger.Entry entry in trigger.triggers.ToArray())
                    {
                        if (entry.eventID == type)
                        {
                            entry.callback.Invoke(new BaseEventData());
                        }
                    }
                }
            }
        }

        // OnMouse* messages reach the scripts of an object with an enabled 2D collider.
        static void MouseMessage(GameObject go, string message)
        {
            if (!go || !Reachable(go.GetComponent<Collider2D>()))
            {
                return;
            }
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                if (b.enabled)
                {
                    Engine.Send(b, message);
                }
            }
        }
    }
}
