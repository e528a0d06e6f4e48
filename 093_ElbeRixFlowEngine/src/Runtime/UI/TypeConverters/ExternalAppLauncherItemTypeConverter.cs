/*
 * Reads and writes an external-app launcher item as short-keyed JSON properties, with its shared
 * input-interaction data nested as a parent section. ToJson always writes version 2: the version
 * tag, the parent section, title and texts, platform links, callback keys, flags, icon, external
 * input dictionary and finally the success flag. FromJson reads the version tag and hands off to a
 * reader for that version. The two readers read the properties in the same order as ToJson writes
 * them. The version 1 reader has no success flag to read and passes false instead.
 */
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class ExternalAppLauncherItemTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// This is the only version ToJson writes, but FromJson still accepts 1 and 2. Raising this
        /// number therefore needs a new reader branch, and the old branches must stay so that
        /// stored data keeps loading.
        /// </summary>
        private const int VERSION = 2;

        /// <summary>
        /// These short keys are what actually gets stored. Renaming one means data written under
        /// the old key can no longer be read under that key.
        /// </summary>
        private const string TITLE_PROPERTY_NAME = "t";
        private const string PRE_LARGE_TEXT = "pet";
        private const string PRE_SMALL_TEXT = "pest";
        private const string POST_LARGE_TEXT = "pot";
        private const string POST_SMALL_TEXT = "post";
        private const string IOS_LINK_PROPERTY_NAME = "i";
        private const string ANDROID_LINK_PROPERTY_NAME = "a";
        private const string UWP_LINK_PROPERTY_NAME = "u";
        private const string EXTERNAL_APP_CALLBACK_KEYS_PROPERTY_NAME = "e";
        private const string ALLOW_MULTIPLE_INVOKES = "m";
        private const string AUTORUN = "au";
        private const string HAS_RUN_BEFORE = "hnb";
        private const string ALLOW_EMPTY = "ae";
        private const string ICON_STRING = "is";
        private const string EXTERNAL_INPUT_WORKFLOW_VARIABLES = "eiwv";
        /// <summary>
        /// This key is only written from version 2 on. Version 1 data does not contain it.
        /// </summary>
        private const string SUCCESS_STATE = "ss";

        /// <summary>
        /// The version tag is read before anything else and decides which reader runs. For example,
        /// a tag of 2 goes to FromJsonV2, and a tag of 3 throws ProgrammerSanityException.
        /// </summary>
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            int version = reader.ReadVersionTag();

            return version switch
            {
                1 => await FromJsonV1(reader, context),
                2 => await FromJsonV2(reader, context),
                _ => throw new ProgrammerSanityException($"Unknown version {version}")
            };
        }

        /// <summary>
        /// Builds the same container as FromJsonV2, but its last argument is the constant false
        /// because version 1 data stored no success state.
        /// </summary>
        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            // The parent section comes first because ToJson writes it right after the version tag.
            // The container it produces is passed to the launcher container as its first argument.
            var inputInteractionItemContainer = reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context));
            string title = reader.ReadStringProperty(TITLE_PROPERTY_NAME);

            string preLargeText = reader.ReadStringProperty(PRE_LARGE_TEXT);
            string preSmallText = reader.ReadStringProperty(PRE_SMALL_TEXT);

            // The post texts are TemplateString objects read through the packing context, while
            // the pre texts are plain strings.
            TemplateString postLargeText = await reader.ReadKnownObject<TemplateString>(POST_LARGE_TEXT, context);
            TemplateString postSmallText = await reader.ReadKnownObject<TemplateString>(POST_SMALL_TEXT, context);

            string androidUri = reader.ReadStringProperty(ANDROID_LINK_PROPERTY_NAME);
            string iosUri = reader.ReadStringProperty(IOS_LINK_PROPERTY_NAME);
            string uwpUri = reader.ReadStringProperty(UWP_LINK_PROPERTY_NAME);
            // The stored string array is copied into a list for the container.
            var externalAppCallbackKeys = reader.ReadStringArrayProperty(EXTERNAL_APP_CALLBACK_KEYS_PROPERTY_NAME).ToList();
            bool allowMultipleInvokes = reader.ReadBoolProperty(ALLOW_MULTIPLE_INVOKES);
            bool autoRun = reader.ReadBoolProperty(AUTORUN);
            bool hasRunBefore = reader.ReadBoolProperty(HAS_RUN_BEFORE);
            bool allowEmpty = reader.ReadBoolProperty(ALLOW_EMPTY);
            string iconString = reader.ReadStringProperty(ICON_STRING);
            // The external input is stored as a TrinketDictionary, the same object ToJson builds
            // from the item's trinket space.
            var externalInput = await reader.ReadKnownObject<TrinketDictionary>(EXTERNAL_INPUT_WORKFLOW_VARIABLES, context);
            
            return new ExternalAppLauncherItem(
                new ExternalAppLauncherItemContainer(inputInteractionItemContainer, title, preLargeText, preSmallText, postLargeText, postSmallText, androidUri,
                    iosUri, uwpUri, externalAppCallbackKeys, allowMultipleInvokes, autoRun, hasRunBefore, allowEmpty, iconString, externalInput, false),
                context
            );
        }

        /// <summary>
        /// Reads the current layout, which adds the success flag after the external input.
        /// </summary>
        private async ValueTask<ITypeConvertable> FromJsonV2(IJsonReader reader, PackingContext context)
        {
            var inputInteractionItemContainer = reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context));
            string title = reader.ReadStringProperty(TITLE_PROPERTY_NAME);

            string preLargeText = reader.ReadStringProperty(PRE_LARGE_TEXT);
            string preSmallText = reader.ReadStringProperty(PRE_SMALL_TEXT);

            TemplateString postLargeText = await reader.ReadKnownObject<TemplateString>(POST_LARGE_TEXT, context);
            TemplateString postSmallText = await reader.ReadKnownObject<TemplateString>(POST_SMALL_TEXT, context);

            string androidUri = reader.ReadStringProperty(ANDROID_LINK_PROPERTY_NAME);
            string iosUri = reader.ReadStringProperty(IOS_LINK_PROPERTY_NAME);
            string uwpUri = reader.ReadStringProperty(UWP_LINK_PROPERTY_NAME);
            var externalAppCallbackKeys = reader.ReadStringArrayProperty(EXTERNAL_APP_CALLBACK_KEYS_PROPERTY_NAME).ToList();
            bool allowMultipleInvokes = reader.ReadBoolProperty(ALLOW_MULTIPLE_INVOKES);
            bool autoRun = reader.ReadBoolProperty(AUTORUN);
            bool hasRunBefore = reader.ReadBoolProperty(HAS_RUN_BEFORE);
            bool allowEmpty = reader.ReadBoolProperty(ALLOW_EMPTY);
            string iconString = reader.ReadStringProperty(ICON_STRING);
            var externalInput = await reader.ReadKnownObject<TrinketDictionary>(EXTERNAL_INPUT_WORKFLOW_VARIABLES, context);
            // The success flag is read last because ToJson writes it after the external input
            // dictionary.
            var isSuccess = reader.ReadBoolProperty(SUCCESS_STATE);

            return new ExternalAppLauncherItem(
                new ExternalAppLauncherItemContainer(inputInteractionItemContainer, title, preLargeText, preSmallText, postLargeText, postSmallText, androidUri,
                    iosUri, uwpUri, externalAppCallbackKeys, allowMultipleInvokes, autoRun, hasRunBefore, allowEmpty, iconString, externalInput, isSuccess),
                context
            );

        }



        /// <summary>
        /// The version tag is always VERSION, so loading version 1 data and saving it again stores
        /// it as version 2 with the flag's value from the item.
        /// </summary>
        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);

            // The cast throws InvalidCastException if the object passed in is not an
            // ExternalAppLauncherItem.
            var item = (ExternalAppLauncherItem)canBeParsed;

            writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(item, writer, context));
            writer.WriteStringProperty(TITLE_PROPERTY_NAME, item.Title);
            writer.WriteStringProperty(PRE_LARGE_TEXT, item.PreLargeText);
            writer.WriteStringProperty(PRE_SMALL_TEXT, item.PreSmallText);
            await writer.WriteKnownObjectAsync(POST_LARGE_TEXT, item.PostLargeText, context);
            await writer.WriteKnownObjectAsync(POST_SMALL_TEXT, item.PostSmallText, context);
            writer.WriteStringProperty(ANDROID_LINK_PROPERTY_NAME, item.AndroidUri);
            writer.WriteStringProperty(IOS_LINK_PROPERTY_NAME, item.IosUri);
            writer.WriteStringProperty(UWP_LINK_PROPERTY_NAME, item.UwpUri);
            // The callback keys are written as an array, and the readers turn them back into a
            // list with ToList.
            writer.WriteStringArrayProperty(EXTERNAL_APP_CALLBACK_KEYS_PROPERTY_NAME, item.ExternalAppCallbackKeys.ToArray());
            writer.WriteBoolProperty(ALLOW_MULTIPLE_INVOKES, item.AllowMultipleInvokes);
            writer.WriteBoolProperty(AUTORUN, item.AutoRun);
            writer.WriteBoolProperty(HAS_RUN_BEFORE, item.HasRunBefore);
            writer.WriteBoolProperty(ALLOW_EMPTY, item.AllowEmpty);
            writer.WriteStringProperty(ICON_STRING, item.IconString);

            // The item keeps its external input as a trinket space, so a TrinketDictionary is
            // created from it, awaited, and then written.
            TrinketDictionary externalAppInputTrinketDictionary = await TrinketDictionary.Create(item.ExternalAppInputTrinketSpace);
            await writer.WriteKnownObjectAsync(EXTERNAL_INPUT_WORKFLOW_VARIABLES, externalAppInputTrinketDictionary, context);
            writer.WriteBoolProperty(SUCCESS_STATE, item.IsSuccess);

        }
    }
}
