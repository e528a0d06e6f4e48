/*
 * A table of field names and rows of values; the constructor starts both lists empty rather than
 * null.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Engine
{
    public class SharedTable
    {
        public SharedTable()
        {
            FieldNames = new List<string>();
            Rows = new List<List<object>>();
        }

        public List<string> FieldNames { get; set; }
        public List<List<object>> Rows { get; set; }
    }
}
