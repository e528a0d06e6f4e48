/*
 * Converts an external app launcher item template to and from JSON. ToJson writes version tag 1,
 * then the input-interaction base fields as a parent block, then the title and the four pre/post
 * texts. Next come the Android, iOS and UWP links, the callback keys, three flags, the icon string
 * and the input variable collection as a schema string. FromJson asserts tag 1, reads the same
 * sequence, and passes the values to an ExternalAppLauncherItemContainer in that same order.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
	public class ExternalAppLauncherItemTemplateTypeConverter : IJsonTypeConverter
	{
		private const int VERSION = 1;
		private const string TITLE_PROPERTY_NAME = "t";
		private const string PRE_LARGE_TEXT = "pet";
		private const string PRE_SMALL_TEXT = "pest";
		private const string POST_LARGE_TEXT = "pot";
		private const string POST_SMALL_TEXT = "post";
		/// <summary>
		/// Each platform link has a single-letter key. In the data the Android link comes before
		/// the iOS link, although the constants list iOS first.
		/// </summary>
		private const string IOS_LINK_PROPERTY_NAME = "i";
		private const string ANDROID_LINK_PROPERTY_NAME = "a";
		private const string UWP_LINK_PROPERTY_NAME = "u";
		private const string EXTERNAL_APP_CALLBACK_KEYS_PROPERTY_NAME = "e";
		private const string ALLOW_MULTIPLE_INVOKES = "m";
		private const string AUTORUN = "au";
		private const string ALLOW_EMPTY = "ae";
		private const string ICON_STRING = "is";
		private const string EXTERNAL_INPUT_WORKFLOW_VARIABLED = "eiwv";

		public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			reader.AssertVersionTag(VERSION);

			// The parent block is read first here, so ToJson must also write it first.
			var parent = await reader.ReadParentAsync(()=> new InputInteractionItemTemplateAbstractConverter().FromJson(reader, context));
			var title = await reader.ReadKnownObject<LocalizedTemplateString>(TITLE_PROPERTY_NAME, context);
			var preLargeText = await reader.ReadKnownObject<LocalizedTemplateString>(PRE_LARGE_TEXT, context);
			var preSmallText = await reader.ReadKnownObject<LocalizedTemplateString>(PRE_SMALL_TEXT, context);
			var postLargeText = await reader.ReadKnownObject<LocalizedTemplateString>(POST_LARGE_TEXT, context);
			var postSmallText = await reader.ReadKnownObject<LocalizedTemplateString>(POST_SMALL_TEXT, context);
			var androidURI = await reader.ReadKnownObject<LocalizedTemplateString>(ANDROID_LINK_PROPERTY_NAME, context);
			var iosURI = await reader.ReadKnownObject<LocalizedTemplateString>(IOS_LINK_PROPERTY_NAME, context);
			var uwpURI = await reader.ReadKnownObject<LocalizedTemplateString>(UWP_LINK_PROPERTY_NAME, context);
			// The stored string array is turned into a List before it reaches the container.
			// ToJson turns the collection back into an array with ToArray.
			var callbackKeys = reader.ReadStringArrayProperty(EXTERNAL_APP_CALLBACK_KEYS_PROPERTY_NAME).ToList();
			bool allowMultipleInvokes = reader.ReadBoolProperty(ALLOW_MULTIPLE_INVOKES);
			bool autoRun = reader.ReadBoolProperty(AUTORUN);
			bool allowEmpty = reader.ReadBoolProperty(ALLOW_EMPTY);
			string iconString = reader.ReadStringProperty(ICON_STRING);
			// The variable collection is stored as one string. VariableSchema.Create flattens it
			// in ToJson, and VariableSchema.Parse rebuilds the schema that seeds a new
			// WorkflowVariableCollection here.
			var externalInputVariableCollection = new WorkflowVariableCollection(VariableSchema.Parse(reader.ReadStringProperty(EXTERNAL_INPUT_WORKFLOW_VARIABLED)));

			// The constructor arguments follow the same sequence as the reads above, so keep the
			// reads, the arguments and ToJson in step when adding a field.
			return new ExternalAppLauncherItemTemplate(new ExternalAppLauncherItemContainer(
				parent,
				title,
				preLargeText,
				preSmallText,
				postLargeText,
				postSmallText,
				androidURI,
				iosURI,
				uwpURI,
				callbackKeys,
				allowMultipleInvokes,
				autoRun,
				allowEmpty,
				iconString,
				externalInputVariableCollection), context);
		}

		public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			ExternalAppLauncherItemTemplate externalAppItemTemplate = (ExternalAppLauncherItemTemplate)canBeParsed;
			writer.WriteVersionTag(VERSION);

			await writer.WriteParentAsync(()=> new InputInteractionItemTemplateAbstractConverter().ToJson(externalAppItemTemplate,writer,context));
			await writer.WriteKnownObjectAsync(TITLE_PROPERTY_NAME, externalAppItemTemplate.Title, context);
			await writer.WriteKnownObjectAsync(PRE_LARGE_TEXT, externalAppItemTemplate.PreLargeText, context);
			await writer.WriteKnownObjectAsync(PRE_SMALL_TEXT, externalAppItemTemplate.PreSmallText, context);
			await writer.WriteKnownObjectAsync(POST_LARGE_TEXT, externalAppItemTemplate.PostLargeText, context);
			await writer.WriteKnownObjectAsync(POST_SMALL_TEXT, externalAppItemTemplate.PostSmallText, context);
			await writer.WriteKnownObjectAsync(ANDROID_LINK_PROPERTY_NAME, externalAppItemTemplate.AndroidURI, context);
			await writer.WriteKnownObjectAsync(IOS_LINK_PROPERTY_NAME, externalAppItemTemplate.IosURI, context);
			await writer.WriteKnownObjectAsync(UWP_LINK_PROPERTY_NAME, externalAppItemTemplate.UwpURI, context);
			writer.WriteStringArrayProperty(EXTERNAL_APP_CALLBACK_KEYS_PROPERTY_NAME, externalAppItemTemplate.ExternalAppCallbackKeys.ToArray());
			writer.WriteBoolProperty(ALLOW_MULTIPLE_INVOKES, externalAppItemTemplate.AllowMultipleInvokes);
			writer.WriteBoolProperty(AUTORUN, externalAppItemTemplate.AutoRun);
			writer.WriteBoolProperty(ALLOW_EMPTY, externalAppItemTemplate.AllowEmpty);
			writer.WriteStringProperty(ICON_STRING,externalAppItemTemplate.IconString);

			// The schema is written last, which matches FromJson reading it after the icon string.
			writer.WriteStringProperty(EXTERNAL_INPUT_WORKFLOW_VARIABLED, VariableSchema.Create(externalAppItemTemplate.ExternalAppInputVariableCollection));
		}
	}
}
