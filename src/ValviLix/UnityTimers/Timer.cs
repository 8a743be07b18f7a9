using System;
using System.Collections.Generic;
using UnityEngine;


namespace ValviLix.UnityTimers
{
    /// <summary>
    /// A countdown run by the player loop: Elapsed each frame with the seconds left, then Finished
    /// once they reach zero.
    /// </summary>
    public sealed class Timer
    {
        public event Action<float> Elapsed;

        public event Action Finished;

        private float timeLeft;

        /// <summary>
        /// Starts counting down from the seconds given, restarting a running countdown.
        /// </summary>
        public void Start(float seconds)
        {
            timeLeft = seconds;
            Ticker.Add(this);
        }

        public void Stop()
        {
            Ticker.Remove(this);
        }

        /// <summary>
        /// The timer stops before Finished is raised, so a handler may start it again.
        /// </summary>
        private void Tick(float deltaTime)
        {
            timeLeft = Math.Max(0f, timeLeft - deltaTime);
            TimersHelper.SendEvent(Elapsed, timeLeft);
            if (timeLeft <= 0f)
            {
                Stop();
                TimersHelper.SendEvent(Finished);
            }
        }

        /// <summary>
        /// A hidden object of the scene that ticks the running timers each frame; the timers go with
        /// it when the scene is left.
        /// </summary>
        private sealed class Ticker : MonoBehaviour
        {
            private static Ticker instance;

            private readonly List<Timer> timers = new List<Timer>();

            public static void Add(Timer timer)
            {
                if (instance == null)
                {
                    var go = new GameObject("_Timers");
                    instance = go.AddComponent<Ticker>();
                }
                if (!instance.timers.Contains(timer))
                {
                    instance.timers.Add(timer);
                }
            }

            public static void Remove(Timer timer)
            {
                if (instance != null)
                {
                    instance.timers.Remove(timer);
                }
            }

            private void Update()
            {
                foreach (var timer in timers.ToArray())
                {
                    // A handler earlier in this frame may have stopped it.
                    if (timers.Contains(timer))
                    {
                        timer.Tick(Time.deltaTime);
                    }
                }
            }
        }
    }
}
