/*
 * Root packed interaction item that holds only the template id string; the header, link and input
 * items build on it.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedInteractionItem : PackingContainer
    {
        public PackedString TemplateId
        {
            get;
            set;
        }
    }
}
