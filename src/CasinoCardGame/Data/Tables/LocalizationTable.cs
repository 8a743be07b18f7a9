namespace CasinoCardGame.Data.Tables
{
    using ValviLix.UnityDatabase.Tables;
    using CasinoCardGame.Data.Records;

    /// <summary>
    /// Implements table for localization records.
    /// </summary>
    public sealed class LocalizationTable : BaseTable<LocalizationRecord>
    {
    }
}
