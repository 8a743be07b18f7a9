/*
 * Describes a seated player: string id, name and settable nickname, plus the hand, pile and step
 * timer they have.
 */
using CasinoCardGame.Logic.Pile;


namespace CasinoCardGame.Logic.Profiles
{
    public interface IGamePlayerProfile
    {
        string Id { get; }
        string Name { get; }
        string Nickname { get; set; }

		IHand Hand { get; }
        IPile Pile { get; }
		IStepTimer StepTimer { get; }
    }
}
