/*
 * Describes a team by name, its player strings, a pile and icon textures.
 */
using CasinoCardGame.Logic.Pile;
using System.Collections.Generic;
using UnityEngine;


namespace CasinoCardGame.Logic.Team
{
    public interface ITeam
    {
        string Name { get; }
        IEnumerable<string> Players { get; }

        IPile Pile { get; }
		IEnumerable<Texture2D> Icons { get; }
    }
}
