/*
 * Converts a user step, which has the most layered format among these converters. It holds a
 * souvenir template, a list of interaction item templates, the outgoing connections, flags for
 * reloading, auto-forward and blocking the way back, the auto-forward delay and template, and
 * finally the base workflow step data as a nested parent block. Writing always emits version 3,
 * while reading dispatches on the stored tag to one of three readers. The older readers fill the
 * fields their format lacks with fixed defaults. Connections are read as
 * UserStepConnectionContainer objects and handed to the UserStepContainer, from which the UserStep
 * constructor builds the step with the context.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    // Json data:
    // 		v3: {
    // 			s: UserStepSouvenirTemplate,
    // 			i: Array(any InteractionItemTemplate),
    // 			c: Array of UserStepConnection (serialized via container),
    // 			ar: allowReload bool,
    // 			af: allowAutoForward bool,
    // 			df: delayAutoForward milliseconds int,
    // 			tf: templateAutoForward Template,
    // 			pb: preventUserBack bool
	// 			t1: {
	// 				before-data for v1 WorkflowStep irrelevant
	// 			}
    // 		}
    public class UserStepTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Only the writer uses this constant. FromJson reads the tag itself instead of asserting
        /// it, and accepts 1, 2 and 3.
        /// </summary>
        private const int VERSION = 3;
        private const string SOUVENIR_TEMPLATE_NAME = "s";
        private const string INTERACTION_ITEM_TEMPLATES_NAME = "i";
        private const string CONNECTIONS_NAME = "c";
        private const string ALLOW_RELOADING_NAME = "ar";
        private const string ALLOW_AUTO_FORWARD_NAME = "af";
        private const string DELAY_AUTO_FORWARD_NAME = "df";
        private const string TEMPLATE_AUTO_FORWARD_NAME = "tf";
        private const string PREVENT_USER_BACK_NAME = "pb";


        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Any other tag, for example 0 or 4, throws ProgrammerSanityException before any field
            // is read.
            var version = reader.ReadVersionTag();
            return version switch
            {
                1 => FromJsonV1(reader, context),
                2 => FromJsonV2(reader, context),
                3 => FromJsonV3(reader, context),
                _ => throw new ProgrammerSanityException($"Unknown version {version}")
            };
        }

        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            // The resolver returns the converter registered for UserStepConnection, and the cast
            // requires it to be UserStepConnectionTypeConverter, since only that type offers
            // FromJsonToContainer.
            var connectionConverter = (UserStepConnectionTypeConverter)context.TypeConverterResolver.ResolveTypeConverter(typeof(UserStepConnection));

            var souvenirTemplate = await reader.ReadKnownObject<UserStepSouvenirTemplate>(SOUVENIR_TEMPLATE_NAME, context);
            // The list may hold any kind of InteractionItemTemplate, matching WriteMany on the
            // write side, which takes the items as plain ITypeConvertable.
            var interactionItems = await reader.ReadMany<InteractionItemTemplate>(INTERACTION_ITEM_TEMPLATES_NAME, context);
            // Each connection is parsed by FromJsonToContainer, so its target stays a Guid and no
            // Workflow lookup happens here.
            var connections = await reader.ReadManyObjectsCustomAsync<UserStepConnectionContainer>(CONNECTIONS_NAME, context, ()
                => connectionConverter.FromJsonToContainer(reader, context));
            // Version 1 stores no auto-forward template, so the template starts as
            // TemplateString.Empty.
            var autoForwardDelay = TemplateString.Empty;
            
            var baseStep = await reader.ReadParentAsync(()
                => new WorkflowStepAbstractConverter().FromJson(reader, context));

            // Version 1 defaults are: reloading off, auto-forward off, delay 0, empty template and
            // going back allowed.
            var container = new UserStepContainer(souvenirTemplate, interactionItems, connections, 
                false, false, 0, autoForwardDelay, false, baseStep);
            return new UserStep(container, context);
        }

        private async ValueTask<ITypeConvertable> FromJsonV2(IJsonReader reader, PackingContext context)
        {
            var connectionConverter = (UserStepConnectionTypeConverter)context.TypeConverterResolver.ResolveTypeConverter(typeof(UserStepConnection));

            var souvenirTemplate = await reader.ReadKnownObject<UserStepSouvenirTemplate>(SOUVENIR_TEMPLATE_NAME, context);
            var interactionItems = await reader.ReadMany<InteractionItemTemplate>(INTERACTION_ITEM_TEMPLATES_NAME, context);
            var connections = await reader.ReadManyObjectsCustomAsync<UserStepConnectionContainer>(CONNECTIONS_NAME, context, ()
                => connectionConverter.FromJsonToContainer(reader, context));
            // Version 2 adds only the reload flag. The auto-forward settings and the back flag
            // keep the version 1 defaults.
            var allowReloading = reader.ReadBoolProperty(ALLOW_RELOADING_NAME);
			var autoForwardDelay = TemplateString.Empty;

			var baseStep = await reader.ReadParentAsync(()
                => new WorkflowStepAbstractConverter().FromJson(reader, context));

            var container = new UserStepContainer(souvenirTemplate, interactionItems, connections, 
                allowReloading, false, 0, autoForwardDelay, false, baseStep);
            return new UserStep(container, context);
        }

        private async ValueTask<ITypeConvertable> FromJsonV3(IJsonReader reader, PackingContext context)
        {
            var connectionConverter = (UserStepConnectionTypeConverter)context.TypeConverterResolver.ResolveTypeConverter(typeof(UserStepConnection));

            var souvenirTemplate = await reader.ReadKnownObject<UserStepSouvenirTemplate>(SOUVENIR_TEMPLATE_NAME, context);
            var interactionItems = await reader.ReadMany<InteractionItemTemplate>(INTERACTION_ITEM_TEMPLATES_NAME, context);
            var connections = await reader.ReadManyObjectsCustomAsync<UserStepConnectionContainer>(CONNECTIONS_NAME, context, ()
                => connectionConverter.FromJsonToContainer(reader, context));
            var allowReloading = reader.ReadBoolProperty(ALLOW_RELOADING_NAME);
            var allowAutoForward = reader.ReadBoolProperty(ALLOW_AUTO_FORWARD_NAME);
            // The delay is stored as an invariant number string, so 1500 ms is written as "1500"
            // and parsed back to 1500. A non-integer string throws FormatException.
            var autoForwardDelay = int.Parse(reader.ReadStringProperty(DELAY_AUTO_FORWARD_NAME), CultureInfo.InvariantCulture);
            // Unlike a connection's condition, the auto-forward template is a nested object read
            // through its registered converter.
            var templateAutoForward = await reader.ReadKnownObject<TemplateString>(TEMPLATE_AUTO_FORWARD_NAME, context);
			var preventUserBack = reader.ReadBoolProperty(PREVENT_USER_BACK_NAME);

			// The base step data is read last, after every user step field, in the same order
			// ToJson writes it.
			var baseStep = await reader.ReadParentAsync(()
                => new WorkflowStepAbstractConverter().FromJson(reader, context));

            var container = new UserStepContainer(souvenirTemplate, interactionItems, connections,
                allowReloading, allowAutoForward, autoForwardDelay, templateAutoForward, preventUserBack, baseStep);
            return new UserStep(container, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var step = (UserStep)canBeParsed;

            // The tag is always 3, so a step loaded from a version 1 or 2 document is saved in the
            // version 3 layout with its defaults written out.
            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(SOUVENIR_TEMPLATE_NAME, step.SouvenirTemplateOrNull, context);
            await writer.WriteMany(INTERACTION_ITEM_TEMPLATES_NAME, step.InteractionItemTemplates.Cast<ITypeConvertable>(), context);
            // Connections are written as UserStepConnection objects through the many-known helper,
            // and every reader parses each one back with FromJsonToContainer.
            await writer.WriteManyKnownAsync(CONNECTIONS_NAME, step.Connections, context);
            writer.WriteBoolProperty(ALLOW_RELOADING_NAME, step.AllowReloading);
            writer.WriteBoolProperty(ALLOW_AUTO_FORWARD_NAME, step.AllowAutoForward);
            writer.WriteStringProperty(DELAY_AUTO_FORWARD_NAME, step.AutoForwardDelay.ToString(CultureInfo.InvariantCulture));
            await writer.WriteKnownObjectAsync(TEMPLATE_AUTO_FORWARD_NAME, step.AutoForwardTemplate, context);
            // PreventGoingBack is stored under the pb key, which FromJsonV3 reads as
            // preventUserBack.
            writer.WriteBoolProperty(PREVENT_USER_BACK_NAME, step.PreventGoingBack);
            
            await writer.WriteParentAsync(()
				=> new WorkflowStepAbstractConverter().ToJson(step, writer, context));
		}
    }
}
