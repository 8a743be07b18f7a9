/*
 * Game-mode service. Begin and End bracket a game, and Trail, Capture, Construct and Duplicate
 * perform moves. Events report which moves are available, player changes, round end and game over.
 */
using System;
using CasinoCardGame.Data;
using CasinoCardGame.Logic.Profiles;
using CasinoCardGame.Logic.Team;
using UnityLibrary.Services;
using System.Collections.Generic;


namespace CasinoCardGame.Logic.GameModes
{
    /// <summary>
    /// Result passed to GameIsOver together with a team and a phrase id for the message.
    /// </summary>
    public enum GameOverResults
    {
        Win,
        Lose,
    }

    public interface IGameMode : IService
    {
        event Action<GameOverResults, ITeam, PhraseId> GameIsOver;
        event Action RoundIsOver;

        event Action<bool> TrailAvailable;
        event Action<bool> CaptureAvailable;
        event Action<bool> ConstructAvailable;
        event Action<bool> DuplicateAvailable;

        event Action<IGamePlayerProfile, IGamePlayerProfile, IEnumerable<IGamePlayerProfile>> PlayerChanged;

        IEnumerable<ITeam> Teams { get; }

        void Begin();

        void Trail();
        void Capture();
        void Construct();
        void Duplicate();

        void End();
    }
}
