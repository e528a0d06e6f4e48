/*
 * Two JSON converters follow the same pattern: write a version tag, then short property keys, then
 * nested data, and read them back in the same order. The ComponentStep converter passes its
 * base-class data to SingleConnectionStepAbstractConverter as a nested parent section. On reading,
 * it collects the decoded values in a ComponentStepContainer, which the internal ComponentStep
 * constructor then unpacks. The inbox converter stores the item key as a type-and-path string and
 * the four templates as known objects.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    internal class ComponentStepTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string COMPONENT_ID_NAME = "cid";
        private const string PARAMETER_EXPR_NAME = "p";
        private const string TARGET_VARIABLE_NAME = "t";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Only version 1 is recognised, and any other tag throws InvalidOperationException. A
            // later format would get its own FromJsonV2 branch here.
            int version = reader.ReadVersionTag();
            if (version == VERSION)
                return await FromJsonV1(reader, context);
            else
                throw new InvalidOperationException("Unknown version");
        }
        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            // C# evaluates arguments left to right, so the properties are read in the order cid,
            // p, t, then the parent section. That is the order ToJson writes them.
            return new ComponentStep(
                new ComponentStepContainer(
                    reader.ReadGuidProperty(COMPONENT_ID_NAME),
                    reader.ReadStringProperty(PARAMETER_EXPR_NAME),
            reader.ReadStringProperty(TARGET_VARIABLE_NAME),
            await reader.ReadParentAsync(() => new SingleConnectionStepAbstractConverter().FromJson(reader, context)))
            , context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeparsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException if the object passed in is not a ComponentStep.
            var component=(ComponentStep)canBeparsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteGuidProperty(COMPONENT_ID_NAME, component.ComponentId);
            writer.WriteStringProperty(PARAMETER_EXPR_NAME, component.ParameterExpression);
            writer.WriteStringProperty(TARGET_VARIABLE_NAME, component.TargetVariableName);
            // The parent section is written last, matching FromJsonV1, which reads it after the
            // three own properties.
            await writer.WriteParentAsync(() => new SingleConnectionStepAbstractConverter().ToJson(component, writer, context));
        }
    }
    internal class InboxItemConfigurationTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string ITEM_KEY_NAME = "i";
        private const string TITLE_NAME = "t";
        private const string DESCRIPTION_NAME = "d";
        private const string PRIO_NAME = "p";
        private const string TIMESTAMP_NAME = "t";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            int version = reader.ReadVersionTag();
            if (version == VERSION)
                return await FromJsonV1(reader, context);
            else
                throw new InvalidOperationException("Unknown version");
        }
        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            // The item key comes back by parsing the string that ToTypeAndPathString produced in
            // ToJson.
            return new InboxItemConfiguration(
                Variables.VariableUsage.ParseWithType(reader.ReadStringProperty(ITEM_KEY_NAME)),
            await reader.ReadKnownObject<Text.LocalizedTemplateString>(TITLE_NAME, context),
                await reader.ReadKnownObject<Text.LocalizedTemplateString>(DESCRIPTION_NAME, context),
                await reader.ReadKnownObject<Text.TemplateString>(PRIO_NAME, context),
                await reader.ReadKnownObject<Text.TemplateString>(TIMESTAMP_NAME, context));
        }

        public async ValueTask ToJson(ITypeConvertable canBeparsed, IJsonWriter writer, PackingContext context)
        {
            var i=(InboxItemConfiguration) canBeparsed;
            writer.WriteVersionTag(VERSION);
            // A null ItemKey is written as a null string property because of the null-conditional
            // call.
            writer.WriteStringProperty(ITEM_KEY_NAME, i.ItemKey?.ToTypeAndPathString());
            await writer.WriteKnownObjectAsync(TITLE_NAME, i.TitleTemplate, context);
            await writer.WriteKnownObjectAsync(DESCRIPTION_NAME, i.DescriptionTemplate, context);
            await writer.WriteKnownObjectAsync(PRIO_NAME, i.IsPriorityTemplate, context);
            await writer.WriteKnownObjectAsync(TIMESTAMP_NAME, i.TimestampTemplate, context);
        }
    }
}
