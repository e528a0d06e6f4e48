/*
 * Holds a pop step's output record name and a list of return variable names, on the
 * single-connection step layer.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedPopStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackedString OutputRecordName
        {
            get
            {
                return this.outputRecordName;
            }
            set
            {
                this.outputRecordName = value;
            }
        }
        /// <summary>
        /// The names are a typed string list inside PackedObject; an empty list and a null wrapper
        /// are both passed through unchanged.
        /// </summary>
        public PackedObject<List<string>> ReturnVariableNames
        {
            get
            {
                return this.returnVariableNames;
            }
            set
            {
                this.returnVariableNames = value;
            }
        }
        private PackedString outputRecordName;
        private PackedObject<List<string>> returnVariableNames;
    }
}
