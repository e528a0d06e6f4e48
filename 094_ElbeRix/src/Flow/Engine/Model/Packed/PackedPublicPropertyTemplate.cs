/*
 * Pairs a public property name with a path, both packed strings on a plain PackingContainer. The
 * setters store whatever they are given, with no checks.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedPublicPropertyTemplate : PackingContainer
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
        public PackedString Path
        {
            get
            {
                return this.path;
            }
            set
            {
                this.path = value;
            }
        }
        private PackedString name;
        private PackedString path;
    }
}
