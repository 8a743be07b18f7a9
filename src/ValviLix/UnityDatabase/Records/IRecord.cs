/*
 * Every database record exposes the int Id that lookups use.
 */
namespace ValviLix.UnityDatabase.Records
{
    public interface IRecord
    {
        int Id { get; }
    }
}
