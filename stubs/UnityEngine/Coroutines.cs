// Stand-in for Unity's coroutines (Coroutine, WaitForSeconds), written for this project's scripts.
using System;
using System.Collections;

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
    /// A running coroutine and what it waits for. Yielding null or anything else waits one frame;
    /// WaitForSeconds and WWW wait until done.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private object waitFor;
        private double until;
        private int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready => waitFor is WaitForSeconds ? Engine.now >= until - 1e-6
            : waitFor is WWW www ? www.isDone
            : Engine.frame > frame;

        internal void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Stop();
                return;
            }
            if (!more)
            {
                Stop();
                return;
            }
            waitFor = routine.Current;
            frame = Engine.frame;
            if (waitFor is WaitForSeconds wait)
            {
                until = Engine.now + wait.seconds;
            }
        }

        internal void Stop()
        {
            done = true;
            Engine.routines.Remove(this);
        }
    }
}
