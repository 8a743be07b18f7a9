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
        /// The database over the table assets in Resources/&lt;table type name&gt;; Resources keeps each
        /// one once loaded.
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
            /// <summary>
            /// The table type of each record type asked for (null when there is none).
            /// </summary>
            private readonly Dictionary<Type, Type> tableTypes = new Dictionary<Type, Type>();

            /// <summary>
            /// The table whose records are TRecord: the concrete table type implementing
            /// ITable&lt;TRecord&gt; beside the record type, or null when there is none.
            /// </summary>
            public ITable<TRecord> GetTable<TRecord>() where TRecord : IRecord
            {
                Type tableType;
                if (!tableTypes.TryGetValue(typeof(TRecord), out tableType))
                {
                    tableType = tableTypes[typeof(TRecord)] = typeof(TRecord).Assembly.GetTypes().FirstOrDefault(
                        t => !t.IsAbstract && typeof(ScriptableObjectTable).IsAssignableFrom(t) && typeof(ITable<TRecord>).IsAssignableFrom(t));
                }
                return tableType == null ? null : (ITable<TRecord>)Resources.Load(tableType.Name, tableType);
            }

            public TRecord GetRecord<TRecord>(int recordId) where TRecord : IRecord
            {
                var table = GetTable<TRecord>();
                return table == null ? default(TRecord) : table.GetRecord(recordId);
            }

            public TTable GetTableDirectly<TTable>() where TTable : ScriptableObjectTable
            {
                return Resources.Load<TTable>(typeof(TTable).Name);
            }
        }
    }
}
