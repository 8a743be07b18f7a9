namespace CasinoCardGame.Data.Tables
{
    using ValviLix.UnityDatabase.Tables;
    using CasinoCardGame.Data.Records;

    /// <summary>
    /// Implements table with information about stickers.
    /// </summary>
    public sealed class StickersTable : BaseTable<StickersRecord>
    {
    }
}
