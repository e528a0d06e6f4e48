/*
 * Holds a table step's data container and a variable name, on the single-connection step layer.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedTableStep : PackingContainer<PackedSingleConnectionStep>
    {
        /// <summary>
        /// Data is typed only as PackingContainer, so this class does not fix the packed table
        /// layout, and the reference stays null until set.
        /// </summary>
        public PackingContainer Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }
        public PackedString VariableName
        {
            get
            {
                return this.variableName;
            }
            set
            {
                this.variableName = value;
            }
        }
        private PackingContainer data;
        private PackedString variableName;
    }
}
