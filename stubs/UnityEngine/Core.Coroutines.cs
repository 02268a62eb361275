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

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// A handler added after Complete has run is never called in this stub. Unity calls a
        /// handler at once when it is added to an operation that has already completed.
        /// </summary>
        public event Action<AsyncOperation> completed;

        public bool isDone { get; internal set; }

        internal void Complete()
        {
            isDone = true;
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
        object waitingFor;
        float waitUntilTime;
        int resumeFrame;

        internal bool Finished { get; private set; }

        internal Coroutine(MonoBehaviour host, IEnumerator routine)
        {
            this.host = host;
            stack.Push(routine);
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
