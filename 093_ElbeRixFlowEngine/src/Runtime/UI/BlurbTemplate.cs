/*
 * Holds a title and a value as template strings and converts them to and from their packed form.
 * Pack hands each string to the packing context separately, and the packed-form constructor
 * unpacks them in the same pairing, so Title and Value must stay matched between the two.
 */
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class BlurbTemplate : ICanBePacked, ITypeConvertable
    {
        public BlurbTemplate(TemplateString title, TemplateString value)
        {
            Title = title;
            Value = value;
        }

        public TemplateString Title { get; set; }

        public TemplateString Value { get; set; }

        #region Serialization

        public ElbeRix.Framework.Serialization.PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedBlurbTemplate
            {
                Title = packingContext.Pack(Title),
                Value = packingContext.Pack(Value),
            };
        }

        public BlurbTemplate(PackedBlurbTemplate packed, PackingContext packingContext)
        {
            Title = packingContext.Unpack<TemplateString>(packed.Title);
            Value = packingContext.Unpack<TemplateString>(packed.Value);
        }

        #endregion
    }
}
