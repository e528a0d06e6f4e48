/*
 * Names a table variable and lists its field names as strings.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Engine
{
    public class SharedTableVariable
    {
        private string name;

        private List<string> fieldNames;

        /// <summary>
        /// Starts FieldNames as an empty list so callers can add to it at once, though the setter
        /// can still replace it with null.
        /// </summary>
        public SharedTableVariable()
        {
            FieldNames = new List<string>();
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public List<string> FieldNames
        {
            get { return fieldNames; }
            set { fieldNames = value; }
        }
    }
}
