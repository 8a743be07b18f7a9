/*
 * Timer that callers start and stop, reporting float elapsed values and a time-over event.
 */
using System;


namespace CasinoCardGame.Logic.Profiles
{
	public interface IStepTimer
	{
		event Action<float> Elapsed;

		event Action TimeOver;

		void Start();

		void Stop();
	}
}
