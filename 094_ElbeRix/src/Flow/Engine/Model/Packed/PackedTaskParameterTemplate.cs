/*
 * Pairs a parameter name with a template string, both packed strings on a plain PackingContainer.
 * The setters accept any value, null included, without checks.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedTaskParameterTemplate : PackingContainer
    {
        public PackedString ParameterName
        {
            get
            {
                return this.parameterName;
            }
            set
            {
                this.parameterName = value;
            }
        }
        /// <summary>
        /// The template text is stored raw, and no placeholder expansion happens in this class.
        /// </summary>
        public PackedString TemplateString
        {
            get
            {
                return this.templateString;
            }
            set
            {
                this.templateString = value;
            }
        }
        private PackedString parameterName;
        private PackedString templateString;
    }
}
