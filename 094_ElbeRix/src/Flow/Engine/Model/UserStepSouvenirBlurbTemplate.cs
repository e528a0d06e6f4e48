/*
 * Pairs a localized title with a localized value for a user-step souvenir. It converts to and from
 * PackedUserStepSouvenirBlurbTemplate, packing and unpacking each field separately with the same
 * context.
 */
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
	public class UserStepSouvenirBlurbTemplate : ICanBePacked
	{
		public UserStepSouvenirBlurbTemplate(LocalizedTemplateString title, LocalizedTemplateString value)
		{
			Title = title;
			Value = value;
		}

		public LocalizedTemplateString Title { get; private set; }
		public LocalizedTemplateString Value { get; private set; }

		/// <summary>
		/// Mirrors Pack: each field is unpacked from its own container.
		/// </summary>
		public UserStepSouvenirBlurbTemplate(PackedUserStepSouvenirBlurbTemplate packed, PackingContext context)
		{
			Title = Unpacker.Unpack<LocalizedTemplateString>(packed.Title, context);
			Value = Unpacker.Unpack<LocalizedTemplateString>(packed.Value, context);
		}

		public PackingContainer Pack(PackingContext context)
		{
			return new PackedUserStepSouvenirBlurbTemplate
			       	{
			       		Title = Packer.Pack(Title, context),
			       		Value = Packer.Pack(Value, context),
			       	};
		}
	}
}
