using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValviLix.UnityDatabase.Records;
using ValviLix.UnityDatabase.Tables;


namespace ValviLix.UnityDatabase
{
    /// <summary>
    /// Entry point to the tables of the running game.
    /// </summary>
    public static class UDB
    {
        private static readonly IRuntimeUnityDatabase runtimeInstance = new RuntimeUnityDatabase();

        /// <summary>
        /// The database over the table assets in Resources, each loaded once on first use.
        /// </summary>
        public static IRuntimeUnityDatabase RuntimeInstance
        {
            get
            {
                return runtimeInstance;
            }
        }

        private sealed class RuntimeUnityDatabase : IRuntimeUnityDatabase
        {
            private readonly Dictionary<Type, ScriptableObjectTable> tables = new Dictionary<Type, ScriptableObjectTable>();

            /// <summary>
            /// The table whose records are TRecord: the concrete table type implementing
            /// ITable&lt;TRecord&gt; beside the record type, or null when there is none.
            /// </summary>
            public ITable<TRecord> GetTable<TRecord>() where TRecord : IRecord
            {
                var tableType = typeof(TRecord).Assembly.GetTypes().FirstOrDefault(
                    t => !t.IsAbstract && typeof(ScriptableObjectTable).IsAssignableFrom(t) && typeof(ITable<TRecord>).IsAssignableFrom(t));
                return tableType == null ? null : (ITable<TRecord>)LoadTable(tableType);
            }

            public TRecord GetRecord<TRecord>(int recordId) where TRecord : IRecord
            {
                var table = GetTable<TRecord>();
                return table == null ? default(TRecord) : table.GetRecord(recordId);
            }

            public TTable GetTableDirectly<TTable>() where TTable : ScriptableObjectTable
            {
                return (TTable)LoadTable(typeof(TTable));
            }

            /// <summary>
            /// Loads Resources/&lt;table type name&gt; once and keeps it.
            /// </summary>
            private ScriptableObjectTable LoadTable(Type tableType)
            {
                ScriptableObjectTable table;
                if (!tables.TryGetValue(tableType, out table) || table == null)
                {
                    table = Resources.Load(tableType.Name, tableType) as ScriptableObjectTable;
                    tables[tableType] = table;
                }
                return table;
            }
        }
    }
}
