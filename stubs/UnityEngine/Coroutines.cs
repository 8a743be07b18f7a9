// Stand-in for Unity's coroutines (Coroutine, WaitForSeconds), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>Resumes the coroutine once that much virtual time has passed.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.
    /// Yielding null or anything else waits one frame; WaitForSeconds, WWW and Coroutine wait until done.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitFor;
        private double until;
        private int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready => waitFor is WaitForSeconds ? Engine.now >= until - 1e-6
            : waitFor is WWW www ? www.isDone
            : waitFor is Coroutine c ? c.done
            : Engine.frame > frame;

        internal void Step()
        {
            while (!done)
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
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                    }
                    continue;
                }
                if (top.Current is IEnumerator inner)
                {
                    stack.Push(inner);
                    continue;
                }
                waitFor = top.Current;
                frame = Engine.frame;
                if (waitFor is WaitForSeconds wait)
                {
                    until = Engine.now + wait.seconds;
                }
                return;
            }
        }

        internal void Stop()
        {
            done = true;
            Engine.routines.Remove(this);
        }
    }
}
