// Stand-in for Unity's coroutine types: Coroutine, the yield instructions the game waits on
// (WaitForSeconds in scaled time, WaitForSecondsRealtime) and AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitFor;
        internal int yieldFrame;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Wait(object instruction)
        {
            waitFor = instruction;
            yieldFrame = Engine.frameCount;
            if (instruction is WaitForSeconds w)
            {
                until = Time.exactTime + w.seconds;
            }
            else if (instruction is WaitForSecondsRealtime r)
            {
                until = Time.exactUnscaledTime + r.waitTime;
            }
        }

        // Whether the awaited thing has come; a routine never resumes in the frame it yielded.
        internal bool Ready()
        {
            if (yieldFrame == Engine.frameCount)
            {
                return false;
            }
            switch (waitFor)
            {
                case WaitForSeconds _:
                    return Time.exactTime + 1e-6 >= until;
                case WaitForSecondsRealtime _:
                    return Time.exactUnscaledTime + 1e-6 >= until;
                case Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Unity derives this class from CustomYieldInstruction, which is an IEnumerator. In this stub
    /// it is a plain class, and only Coroutine.Ready recognizes it.
    /// </summary>
    public sealed class WaitForSecondsRealtime
    {
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    // A background load: the scene loader moves `progress` and sets `isDone`.
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
