/*
 * Typed record table with lookup by id, NextRecord relative to an id, and enumeration of all
 * records.
 */
using ValviLix.UnityDatabase.Records;
using System.Collections.Generic;

namespace ValviLix.UnityDatabase.Tables
{
    public interface ITable<TRecord> where TRecord : IRecord
    {
        TRecord GetRecord(int id);
        TRecord NextRecord(int id);
        IEnumerable<TRecord> Records { get; }
    }
}
