namespace CasinoCardGame.Logic.Team
{
    using System.Collections.Generic;
    using System.Linq;

    using CasinoCardGame.Logic.Pile;
    using UnityEngine;

    /// <summary>
    /// Implements a team: its players' ids, their icons and one pile over the players' piles.
    /// </summary>
    public sealed class Team : ITeam
    {
        /// <summary>
        /// Name of the team.
        /// </summary>
        private readonly string name;

        /// <summary>
        /// Ids of the players.
        /// </summary>
        private readonly List<string> players;

        /// <summary>
        /// Pile of the team.
        /// </summary>
        private readonly IPile pile;

        /// <summary>
        /// Icons of the players.
        /// </summary>
        private readonly List<Texture2D> icons;

        /// <summary>
        /// Initializes a new instance of the <see cref="Team"/> class.
        /// </summary>
        /// 
        /// <param name="name"> Name of the team. </param>
        /// <param name="players"> Ids of the players. </param>
        /// <param name="piles"> Piles of the players. </param>
        /// <param name="icons"> Icons of the players. </param>
        public Team(string name, IEnumerable<string> players, IEnumerable<IPile> piles, IEnumerable<Texture2D> icons)
        {
            this.name = name;
            this.players = players.ToList();
            pile = new TeamPile(piles);
            this.icons = icons.ToList();
        }

        /// <summary>
        /// Gets name of the team.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Gets ids of the players.
        /// </summary>
        public IEnumerable<string> Players
        {
            get
            {
                return players;
            }
        }

        /// <summary>
        /// Gets pile of the team.
        /// </summary>
        public IPile Pile
        {
            get
            {
                return pile;
            }
        }

        /// <summary>
        /// Gets icons of the players.
        /// </summary>
        public IEnumerable<Texture2D> Icons
        {
            get
            {
                return icons;
            }
        }
    }
}
