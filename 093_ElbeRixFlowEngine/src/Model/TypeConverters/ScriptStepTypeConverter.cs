/*
 * Converts a ScriptStep to and from JSON as its script text, target variable name and
 * FlowScriptVersion, followed by the single-connection parent section. ToJson always writes format
 * tag 2, while FromJson reads the tag and dispatches on it. Tag 1 data lacks the FlowScript
 * version property and is read as FlowScriptVersion.Orig, tag 2 data reads it as an enum name, and
 * any other tag throws. Both branches finish by reading the parent section and building a
 * ScriptStep from a ScriptStepContainer.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class ScriptStepTypeConverter : IJsonTypeConverter
    {
        #region Private Constants

        /// <summary>
        /// Tag written by ToJson; FromJson also accepts data tagged 1.
        /// </summary>
        private const int VERSION = 2;
        private const string SCRIPT_NAME = "s";
        private const string TARGET_VARIABLE_NAME = "t";
        private const string FLOWSCRIPT_VERSION_NAME = "v";

        #endregion

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // ReadVersionTag returns the tag instead of asserting a single value, which lets both
            // formats be read. For example, a tag of 3 reaches the default branch and throws
            // InvalidOperationException.
            int version = reader.ReadVersionTag();
            switch (version)
            {
                case 1: return FromJsonV1(reader, context);
                case 2: return FromJsonV2(reader, context);
                default: throw new InvalidOperationException("Unknown version");
            }
        }

        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            string script = reader.ReadStringProperty(SCRIPT_NAME);
            string targetVariableName = reader.ReadStringProperty(TARGET_VARIABLE_NAME);

            SingleConnectionStepContainer stepContainer = await reader.ReadParentAsync(() => new SingleConnectionStepAbstractConverter().FromJson(reader, context));
            return new ScriptStep(new ScriptStepContainer(script, targetVariableName, FlowScriptVersion.Orig, stepContainer), context);
        }

        private async ValueTask<ITypeConvertable> FromJsonV2(IJsonReader reader, PackingContext context)
        {
            string script = reader.ReadStringProperty(SCRIPT_NAME);
            string targetVariableName = reader.ReadStringProperty(TARGET_VARIABLE_NAME);
            // ToEnum turns the text written by FlowScriptVersion.ToString back into the enum
            // member of that name.
            FlowScriptVersion flowScriptVersion = reader.ReadStringProperty(FLOWSCRIPT_VERSION_NAME).ToEnum<FlowScriptVersion>();

            SingleConnectionStepContainer stepContainer = await reader.ReadParentAsync(() => new SingleConnectionStepAbstractConverter().FromJson(reader, context));
            return new ScriptStep(new ScriptStepContainer(script, targetVariableName, flowScriptVersion, stepContainer), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            ScriptStep scriptStep = (ScriptStep)canBeParsed;
            writer.WriteVersionTag(VERSION);

            writer.WriteStringProperty(SCRIPT_NAME, scriptStep.Script);
            writer.WriteStringProperty(TARGET_VARIABLE_NAME, scriptStep.TargetVariableName);
            writer.WriteStringProperty(FLOWSCRIPT_VERSION_NAME, scriptStep.FlowScriptVersion.ToString());

            await writer.WriteParentAsync(() => new SingleConnectionStepAbstractConverter().ToJson(scriptStep, writer, context));
        }
    }
}
