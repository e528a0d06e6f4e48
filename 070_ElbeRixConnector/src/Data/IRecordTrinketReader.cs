using System;
using System.Collections.Generic;

namespace ElbeRix.Connector.Data
{
    /// <summary>
    /// Forward-only reader over the rows of a record set. Read must return true before the
    /// current row's values can be read.
    /// </summary>
    public interface IRecordTrinketReader : IDisposable
    {
        bool Read();

        Trinket this[string fieldName] { get; }

        Trinket this[int index] { get; }

        /// <summary>
        /// The current row's values in field order.
        /// </summary>
        IEnumerable<Trinket> Trinkets { get; }
    }
}
