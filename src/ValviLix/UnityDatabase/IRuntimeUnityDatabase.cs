/*
 * Runtime access to record tables: a typed table or a single record by int id, limited to IRecord
 * types, or a ScriptableObjectTable subclass fetched directly.
 */
using ValviLix.UnityDatabase.Records;
using ValviLix.UnityDatabase.Tables;


namespace ValviLix.UnityDatabase
{
    public interface IRuntimeUnityDatabase
    {
        ITable<TRecord> GetTable<TRecord>() where TRecord : IRecord;

        TRecord GetRecord<TRecord>(int recordId) where TRecord : IRecord;

		TTable GetTableDirectly<TTable>() where TTable : ScriptableObjectTable;
    }
}
