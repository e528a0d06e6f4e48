/*
 * Converts button item templates to and from versioned JSON. FromJson reads the version tag and
 * dispatches to the reader for that version, and throws for any other number; ToJson writes
 * version 1. Unlike the input-item converters, both directions handle the button's own fields
 * first and the shared interaction-item parent block last, which keeps the two sequences aligned.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class ButtonItemTemplateTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const string TEXT_NAME = "t";
        private const string IS_DEFAULT_NAME = "d";
        private const string IS_ALWAYS_ENABLED_NAME = "e";
        private const string CONDITION_NAME = "c";
        private const string EXIT_ID_NAME = "i";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // The tag is read rather than asserted so that each known version can get its own
            // reader; only 1 exists, so any other value, for example 2, reaches the exception.
            int version = reader.ReadVersionTag();

            if (version == VERSION)
            {
                return FromJsonV1(reader, context);
            }
            else
            {
                throw new ProgrammerSanityException($"Unknown version {version}");
            }
        }

        /// <summary>
        /// Field order matches ToJson: text, default flag, always-enabled flag, visibility
        /// condition, exit id, then the parent block.
        /// </summary>
        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            LocalizedTemplateString textTemplate = await reader.ReadKnownObject<LocalizedTemplateString>(TEXT_NAME, context);
            bool isDefault = reader.ReadBoolProperty(IS_DEFAULT_NAME);
            bool isAlwaysEnabled = reader.ReadBoolProperty(IS_ALWAYS_ENABLED_NAME);
            TemplateString visibilityCondition = await reader.ReadKnownObject<TemplateString>(CONDITION_NAME, context);
            // The exit id is a plain string rather than a template, so it is read without the
            // packing context.
            string exitId = reader.ReadStringProperty(EXIT_ID_NAME);
            InteractionItemTemplateContainer parent = await reader.ReadParentAsync(() => new InteractionItemTemplateAbstractConverter().FromJson(reader, context));

            return new ButtonItemTemplate(new ButtonItemTemplateContainer(textTemplate, isDefault, isAlwaysEnabled, visibilityCondition, exitId, parent), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast assumes that the caller pairs this converter only with ButtonItemTemplate.
            ButtonItemTemplate template = (ButtonItemTemplate)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(TEXT_NAME, template.TextTemplate, context);
            writer.WriteBoolProperty(IS_DEFAULT_NAME, template.IsDefault);
            writer.WriteBoolProperty(IS_ALWAYS_ENABLED_NAME, template.IsAlwaysEnabled);
            await writer.WriteKnownObjectAsync(CONDITION_NAME, template.VisibilityCondition, context);
            writer.WriteStringProperty(EXIT_ID_NAME, template.ExitId);
            await writer.WriteParentAsync(() => new InteractionItemTemplateAbstractConverter().ToJson(template, writer, context));
        }
    }
}
