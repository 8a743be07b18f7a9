namespace CasinoCardGame.Data.Tables
{
    using CasinoCardGame.Data.Records;
    using ValviLix.UnityDatabase.Tables;

    /// <summary>
    /// Implements table with information about store records.
    /// </summary>
    public sealed class ShopTable : BaseTable<ShopRecord>
    {
    }
}
