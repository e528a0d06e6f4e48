/*
 * Holds a templated title and value and converts them to and from PackedBlurbTemplate. Each
 * TemplateString is packed through the PackingContext, and the second constructor unpacks both
 * with that context.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public class BlurbTemplate: ICanBePacked
	{
        public BlurbTemplate(TemplateString title, TemplateString value)
        {
            Title = title;
            Value = value;
        }

		public TemplateString Title { get; set; }

		public TemplateString Value { get; set; }



		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedBlurbTemplate 
			{
				Title = packingContext.Pack(Title),
				Value = packingContext.Pack(Value)
			};
		}


		public BlurbTemplate(PackedBlurbTemplate packed, PackingContext packingContext)
		{			
			Title = packingContext.Unpack<TemplateString>(packed.Title);
			Value = packingContext.Unpack<TemplateString>(packed.Value);
		}
	}
}
