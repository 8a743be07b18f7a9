/*
 * Counts down one player's turn for GameSettingsTable.STEP_TIME, passing each tick's remaining
 * time through Elapsed and raising TimeOver when time runs out. Both events start with an empty
 * handler, so they are never null.
 */
using System;
using CasinoCardGame.Data.Tables;
using ValviLix;
using UnityLibrary.Additions;
using UnityLibrary.View;

namespace CasinoCardGame.Logic.Profiles
{
    public sealed class StepTimer : IStepTimer, IViewerTarget
    {
        public event Action<float> Elapsed = f => { };

        public event Action TimeOver = () => { };

        void IStepTimer.Start()
        {
            StartTimer();
        }

        void IStepTimer.Stop()
        {
            StopTimer();
        }

        private readonly ValviLix.UnityTimers.Timer timer = new ValviLix.UnityTimers.Timer();

        Type IViewerTarget.TargetType
        {
            get { return typeof(IStepTimer); }
        }

        object IViewerTarget.Target
        {
            get { return this; }
        }

        /// <summary>
        /// Stopping first removes any earlier handlers, so a restart leaves exactly one pair on the
        /// inner timer.
        /// </summary>
        private void StartTimer()
        {
            StopTimer();
            timer.Elapsed += OnTimerElapsed;
            timer.Finished += OnTimerFinished;
            timer.Start(GameSettingsTable.STEP_TIME);
        }

        private void StopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Elapsed -= OnTimerElapsed;
                timer.Finished -= OnTimerFinished;
            }
        }

        /// <summary>
        /// TimeOver is raised before the stop, so if a listener restarts the timer from TimeOver,
        /// the StopTimer that follows stops it again and removes its new handlers.
        /// </summary>
        private void OnTimerFinished()
        {
            TimeOver.SendEvent();
            StopTimer();
        }

        private void OnTimerElapsed(float timeLeft)
        {
            Elapsed.SendEvent(timeLeft);
        }
    }
}
