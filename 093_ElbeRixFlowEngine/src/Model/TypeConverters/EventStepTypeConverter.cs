/*
 * Converts event steps to and from JSON, storing a trigger target, a filter expression and one
 * trigger configuration (timer, BTLE or scanner), followed by the single-connection step fields
 * handled by SingleConnectionStepAbstractConverter. ToJson always writes version 2 with all three
 * configuration slots, and the unused slots receive whatever the configuration's OrNull properties
 * return. FromJson dispatches on the stored version: version 1 data has no scanner slot, and
 * version 2 reads all three. Both readers hand their results to ToConfiguration, which picks the
 * configuration that is present.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Triggers;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class EventStepTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Version 2 differs from version 1 only by the scanner configuration slot read in
        /// FromJsonV2.
        /// </summary>
        private const int VERSION = 2;
        private const string TARGET_NAME = "t";
        private const string TIMER_CONFIGURATION_NAME = "tc";
        private const string BTLE_CONFIGURATION_NAME = "bt";
        private const string SCANNER_CONFIGURATION_NAME = "sc";
        private const string FILTER_NAME = "f";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();

            // Any version other than 1 or 2 throws ProgrammerSanityException instead of guessing a
            // layout.
            return version switch
            {
                1 => FromJsonV1(reader, context),
                2 => FromJsonV2(reader, context),
                _ => throw new ProgrammerSanityException($"Unknown version {version}")
            };
        }

        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            var target = reader.ReadStringProperty(TARGET_NAME);
            var filter = ParseFilter(reader.ReadStringProperty(FILTER_NAME));
            var timerTriggerConfiguration  =
                await reader.ReadKnownObject<TimerTriggerConfiguration>(
                    TIMER_CONFIGURATION_NAME, context);
            var btleTriggerConfiguration =
                await reader.ReadKnownObject<BtleTriggerConfiguration>(BTLE_CONFIGURATION_NAME, context);
            // Version 1 has no scanner slot, so null is passed. Only a timer or BTLE configuration
            // can satisfy ToConfiguration, and data with neither throws.
            var configuration = ToConfiguration(target, filter, timerTriggerConfiguration, btleTriggerConfiguration,
                null);
            
            var singleConnectionStepContainer =
                await reader.ReadParentAsync<SingleConnectionStepContainer>(() =>
                    new SingleConnectionStepAbstractConverter().FromJson(reader, context));
            return new EventStep(new EventStepContainer(configuration, singleConnectionStepContainer),context);
        }
        
        private async ValueTask<ITypeConvertable> FromJsonV2(IJsonReader reader, PackingContext context)
        {
            var target = reader.ReadStringProperty(TARGET_NAME);
            var filter = ParseFilter(reader.ReadStringProperty(FILTER_NAME));
            var timerTriggerConfiguration  =
                await reader.ReadKnownObject<TimerTriggerConfiguration>(
                    TIMER_CONFIGURATION_NAME, context);
            var btleTriggerConfiguration =
                await reader.ReadKnownObject<BtleTriggerConfiguration>(BTLE_CONFIGURATION_NAME, context);
            var scannerTriggerConfiguration =
                await reader.ReadKnownObject<ScannerTriggerConfiguration>(SCANNER_CONFIGURATION_NAME, context);
            var configuration = ToConfiguration(target, filter, timerTriggerConfiguration, btleTriggerConfiguration,
                scannerTriggerConfiguration);
            
            var singleConnectionStepContainer =
                await reader.ReadParentAsync<SingleConnectionStepContainer>(() =>
                    new SingleConnectionStepAbstractConverter().FromJson(reader, context));
            return new EventStep(new EventStepContainer(configuration, singleConnectionStepContainer),context);
        }

        /// <summary>
        /// Checks the configurations in a fixed order (timer, then BTLE, then scanner) and builds
        /// the EventTriggerConfiguration from the first non-null one. If both timer and BTLE were
        /// present, the BTLE one would be dropped. When all three are null, it throws
        /// ProgrammerSanityException.
        /// </summary>
        private EventTriggerConfiguration ToConfiguration(string target,
            FlowScriptExpression filter,
            TimerTriggerConfiguration? timerTriggerConfiguration,
            BtleTriggerConfiguration? btleTriggerConfiguration,
            ScannerTriggerConfiguration? scannerTriggerConfiguration)
        {
            if (timerTriggerConfiguration != null)
            {
                return new EventTriggerConfiguration(target,
                    filter,
                    timerTriggerConfiguration);
            }
            if(btleTriggerConfiguration != null)
            {
                return new EventTriggerConfiguration(target,
                    filter,
                    btleTriggerConfiguration);
            }

            if (scannerTriggerConfiguration != null)
            {
                return new EventTriggerConfiguration(target,
                    filter,
                    scannerTriggerConfiguration);
            }
            throw new ProgrammerSanityException("Missed implementing configuration converter");

        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var eventStep = (EventStep)canBeParsed;
            
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(TARGET_NAME, eventStep.Configuration.Target);
            // The filter is stored as its code text, and ParseFilter turns that text back into an
            // expression on read.
            writer.WriteStringProperty(FILTER_NAME, eventStep.Configuration.Filter.Code);
            // These literal keys equal TIMER_CONFIGURATION_NAME, BTLE_CONFIGURATION_NAME and
            // SCANNER_CONFIGURATION_NAME, which FromJsonV1 and FromJsonV2 read. Changing a
            // constant without these literals would stop the configurations from round-tripping.
            await writer.WriteKnownObjectAsync("tc", eventStep.Configuration.TimerOrNull, context);
            await writer.WriteKnownObjectAsync("bt", eventStep.Configuration.BtleOrNull, context);
            await writer.WriteKnownObjectAsync("sc", eventStep.Configuration.ScannerOrNull, context);
            await writer.WriteParentAsync(() =>
                new SingleConnectionStepAbstractConverter().ToJson(eventStep, writer, context));
        }

        /// <summary>
        /// Null, empty or whitespace-only filter text becomes the expression "true". For example, a
        /// stored "" or "   " yields a filter of "true", while any other text is kept exactly as
        /// written.
        /// </summary>
        private static FlowScriptExpression ParseFilter(string input)
        {
            return new FlowScriptExpression(string.IsNullOrWhiteSpace(input) ? "true" : input);
        }
    }
}
