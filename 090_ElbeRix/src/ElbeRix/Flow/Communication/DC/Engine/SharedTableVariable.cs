/*
 * Names a table variable and its field names; the field list starts empty, not null.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Engine
{
    public class SharedTableVariable
    {
        public SharedTableVariable()
        {
            FieldNames = new List<string>();
        }

        public string Name { get; set; }
        public List<string> FieldNames { get; set; }
    }
}
