using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValviLix.UnityDatabase.Records;


namespace ValviLix.UnityDatabase.Tables
{
    /// <summary>
    /// A table asset holding its records in a serialized list, in the asset's order.
    /// </summary>
    public abstract class BaseTable<TRecord> : ScriptableObjectTable, ITable<TRecord> where TRecord : IRecord
    {
        [SerializeField]
        private List<TRecord> records = new List<TRecord>();

        public IEnumerable<TRecord> Records
        {
            get
            {
                return records;
            }
        }

        /// <summary>
        /// The record with the id, or the default value when there is none.
        /// </summary>
        public TRecord GetRecord(int id)
        {
            return records.FirstOrDefault(r => r.Id == id);
        }

        /// <summary>
        /// The record after the one with the id in the list (the first when the id is absent), or
        /// the default value after the last one.
        /// </summary>
        public TRecord NextRecord(int id)
        {
            return records.ElementAtOrDefault(records.FindIndex(r => r.Id == id) + 1);
        }
    }
}
