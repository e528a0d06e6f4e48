/*
 * Holds a log point step's packed name and a list of variable names as strings, on the
 * single-connection step layer.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedLogPointStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackedString Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        /// <summary>
        /// Unlike the PackedList properties elsewhere, this string list is typed, through
        /// PackedObject&lt;List&lt;string&gt;&gt;.
        /// </summary>
        public PackedObject<List<string>> Variables
        {
            get
            {
                return this.variables;
            }
            set
            {
                this.variables = value;
            }
        }
        private PackedString name;
        private PackedObject<List<string>> variables;
    }
}
