/*
 * Serialises a blurb template as a version-1 tag followed by its title and its value. Each is
 * stored as a TemplateString under a one-letter key and read back in the same order.
 */
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
	public class BlurbTemplateTypeConverter : IJsonTypeConverter
	{
		private const string TITLE_NAME = "t";
		private const string VALUE_NAME = "v";
		private const int VERSION = 1;
		public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			// Any version other than 1 fails this assertion before anything else is read.
			reader.AssertVersionTag(VERSION);
			var title = await reader.ReadKnownObject<TemplateString>(TITLE_NAME, context);
			var value = await reader.ReadKnownObject<TemplateString>(VALUE_NAME, context);
			return new BlurbTemplate(title, value);
		}

		public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			var blurbTemplate = (BlurbTemplate)canBeParsed;
			writer.WriteVersionTag(VERSION);
			await writer.WriteKnownObjectAsync(TITLE_NAME, blurbTemplate.Title, context);
			await writer.WriteKnownObjectAsync(VALUE_NAME, blurbTemplate.Value, context);
		}
	}
}
