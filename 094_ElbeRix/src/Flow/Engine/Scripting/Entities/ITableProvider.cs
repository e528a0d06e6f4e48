/*
 * Creates a table with the given name from a sequence of column names.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting.Entities
{
    internal interface ITableProvider
    {
        void CreateTable(string name, IEnumerable<string> columns);
    }
}
