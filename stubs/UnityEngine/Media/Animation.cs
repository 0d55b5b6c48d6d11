// Stand-in for Unity's UnityEngine.Animator, AnimatorStateInfo, AnimationClip and
// RuntimeAnimatorController. Animation does not run: an Animator keeps the parameters it is given
// and the state each layer was told to play; a clip keeps its length and the time last sampled.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimationClip : Object
    {
        // Seconds; a clip read from game data may give its own length.
        public float length = 1f;

        public float sampledTime { get; private set; }

        public void SampleAnimation(GameObject go, float time)
        {
            sampledTime = time;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName;

        internal AnimatorStateInfo(string stateName)
        {
            this.stateName = stateName;
        }

        // The state's own name or its "Layer.State" path.
        public bool IsName(string name)
        {
            return stateName != null && (name == stateName || name.EndsWith("." + stateName));
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        // Bools and triggers; a trigger stays set, as no transition consumes it here.
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, string> layerStates = new Dictionary<int, string>();

        public RuntimeAnimatorController runtimeAnimatorController;

        // A stable name hash (FNV-1a), the same for a name in every run.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { floats[id] = value; }

        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bools.TryGetValue(id, out bool v); return v; }

        public void SetTrigger(string name) { bools[StringToHash(name)] = true; }
        public void SetTrigger(int id) { bools[id] = true; }

        // Layer -1 means the first layer (the only one whose states are looked up here).
        public void Play(string stateName, int layer = -1)
        {
            layerStates[layer < 0 ? 0 : layer] = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            layerStates.TryGetValue(layerIndex, out string state);
            return new AnimatorStateInfo(state);
        }

        // Evaluating the state machine is rendering work that does not run here.
        public void Update(float deltaTime)
        {
        }
    }
}
