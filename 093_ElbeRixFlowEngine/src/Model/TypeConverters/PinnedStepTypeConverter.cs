/*
 * Converts a PinnedStep to and from JSON: its interaction item templates, icon string name and
 * background color index, followed by the single-connection parent section. On reading, the item
 * templates are read inside a scope of the Workflow found at the top of the packing context. A
 * null background color becomes index -1.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class PinnedStepTypeConverter : IJsonTypeConverter
    {
        #region Private Constants

        private const int VERSION = 1;
        private const string ITEM_TEMPLATES_NAME = "it";
        private const string ICON_STRING_NAME_NAME = "is";
        private const string BACKGROUND_COLOR_INDEX_NAME = "b";

        #endregion

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // Peek reads the Workflow at the top of the context, and the template reads run inside
            // WithScopeAsync for that Workflow. The local is assigned from within the lambda
            // because the scope call returns no value.
            Workflow recipe = context.Peek<Workflow>();
            IEnumerable<InteractionItemTemplate>? interactionItemTemplates = null;
            await context.WithScopeAsync(recipe, async () =>
            {
                interactionItemTemplates = await reader.ReadMany<InteractionItemTemplate>(ITEM_TEMPLATES_NAME, context);
            });

            string iconStringName = reader.ReadStringProperty(ICON_STRING_NAME_NAME);
            string? backgroundColor = reader.ReadStringProperty(BACKGROUND_COLOR_INDEX_NAME);
            // The index is stored as text: "3" gives 3, null gives -1, and non-numeric text makes
            // int.Parse throw FormatException.
            int backgroundColorIndex = backgroundColor == null ? -1 : int.Parse(backgroundColor);

            SingleConnectionStepContainer stepContainer = await reader.ReadParentAsync(() => new SingleConnectionStepAbstractConverter().FromJson(reader, context));
            return new PinnedStep(new PinnedStepStepContainer(interactionItemTemplates, iconStringName, backgroundColorIndex, stepContainer), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            PinnedStep pinnedStep = (PinnedStep)canBeParsed;
            writer.WriteVersionTag(VERSION);

            await writer.WriteMany(ITEM_TEMPLATES_NAME, pinnedStep.InteractionItemTemplates.Cast<ITypeConvertable>(), context);
            writer.WriteStringProperty(ICON_STRING_NAME_NAME, pinnedStep.IconStringName);
            // ToString always writes a number, so the -1 default is stored as "-1" and reads back
            // as -1.
            writer.WriteStringProperty(BACKGROUND_COLOR_INDEX_NAME, pinnedStep.BackgroundColorIndex.ToString());
            await writer.WriteParentAsync(() => new SingleConnectionStepAbstractConverter().ToJson(pinnedStep, writer, context));
        }
    }
}
