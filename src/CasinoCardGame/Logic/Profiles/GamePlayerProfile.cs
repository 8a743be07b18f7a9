/*
 * In-game state of one player at the table: a fixed id and display name, a nickname that can
 * change, and a hand, a pile and a step timer, each created with the profile and kept for its
 * lifetime.
 */
using CasinoCardGame.Data.Errors;
using CasinoCardGame.Logic.Pile;

namespace CasinoCardGame.Logic.Profiles
{
    public sealed class GamePlayerProfile : IGamePlayerProfile
    {
        /// <summary>
        /// Overwrites the field defaults, so a null argument leaves a null id or name.
        /// </summary>
        public GamePlayerProfile(string id, string name)
        {
            this.id = id;
            this.name = name;
        }

        private readonly string id = string.Empty;
        private readonly string name = "Unnamed";
        private readonly IHand hand = new Hand();
        private readonly IPile pile = new Decks.Pile();
        /// <summary>
        /// The only value settable after construction; it starts as "Guest".
        /// </summary>
        private string nickname = "Guest";
        private readonly StepTimer stepTimer = new StepTimer();

        string IGamePlayerProfile.Id
        {
            get { return id; }
        }

        string IGamePlayerProfile.Name
        {
            get { return name; }
        }

        string IGamePlayerProfile.Nickname
        {
            get { return nickname; }
            set { nickname = value; }
        }

        IHand IGamePlayerProfile.Hand
        {
            get { return hand; }
        }

        IPile IGamePlayerProfile.Pile
        {
            get { return pile; }
        }

        IStepTimer IGamePlayerProfile.StepTimer
        {
            get { return stepTimer; }
        }
    }
}
