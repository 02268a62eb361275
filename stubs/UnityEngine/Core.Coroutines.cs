// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;

        public WaitForSecondsRealtime(float time)
        {
            until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < until; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public event Action<AsyncOperation> completed;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        internal void Complete()
        {
            isDone = true;
            progress = 1;
            completed?.Invoke(this);
        }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested inside it) and what it waits for.
    /// It is stepped once when started and then once a frame while its wait allows.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour host;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly IEnumerator routine;
        object waitingFor;
        float waitUntilTime;
        int resumeFrame;

        internal bool Finished { get; private set; }

        internal Coroutine(MonoBehaviour host, IEnumerator routine)
        {
            this.host = host;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool Runs(IEnumerator enumerator)
        {
            return routine == enumerator;
        }

        internal void Stop()
        {
            Finished = true;
            stack.Clear();
            host.coroutines.Remove(this);
        }

        /// <summary>
        /// Called once a frame by the stand-in's loop: resumes the body when what it waits for is over.
        /// </summary>
        internal void Tick()
        {
            if (Finished || Time.frameCount < resumeFrame)
                return;
            if (!WaitIsOver())
                return;
            Step();
        }

        bool WaitIsOver()
        {
            switch (waitingFor)
            {
                case null:
                    return true;
                case WaitForSeconds _:
                    return Time.time >= waitUntilTime;
                case Coroutine other:
                    return other.Finished;
                case AsyncOperation operation:
                    return operation.isDone;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                default:
                    return true;
            }
        }

        internal void Step()
        {
            waitingFor = null;
            while (!Finished && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (Finished)
                    return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                Wait(current);
                return;
            }
            if (!Finished)
                Stop();
        }

        void Wait(object instruction)
        {
            waitingFor = instruction;
            resumeFrame = Time.frameCount + 1;
            if (instruction is WaitForSeconds seconds)
                waitUntilTime = Time.time + seconds.seconds;
        }
    }
}
