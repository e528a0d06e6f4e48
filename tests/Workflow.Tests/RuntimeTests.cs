using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Text;

namespace Workflow.Tests;

public class RuntimeTests
{
    [Fact]
    public void NarrowedListFilterKeepsOriginalGroupNumbers()
    {
        var list = new SelectableListRowCollection(false);
        var noScan = new Dictionary<string, string>();
        list.WithRows(new[]
        {
            new SelectableListRow(list, 0, "pear", "", "", "fruit", noScan),
            new SelectableListRow(list, 1, "carrot", "", "", "veg", noScan),
        });

        // Group indexes come from the full list (fruit 0, veg 1), so narrowing to "car" must not
        // renumber "veg" to 0.
        var narrowed = FilteredListRowGroupCollection.Create(list, "ca").ChangeFilter("car");

        Assert.Equal(1, narrowed.GetGroupIndex("veg"));
        Assert.Equal("veg", narrowed[1].Text);
    }

    [Fact]
    public async Task AnUntouchedTextRestoredFromItsPackedFormTakesTheReloadedValue()
    {
        var template = new TextInputItemTemplate("name", false, false, false, false, true, false,
            LocalizedTemplateString.FromString("en", "Name?"), null, InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges);
        var habitat = new Habitat(template);
        var context = new EngineHost().CreatePackingContext().Push<IInteractionItemHabitat>(habitat);
        var packed = (PackedTextInputItem)new TextInputItem(template, "Name?", "ada", false, habitat).Pack(context);
        var reloaded = new TextInputItem(template, "Name?", "bob", false, habitat);

        // The packed item was never edited, so even under KeepMyChanges the reloaded "bob" wins
        // over the packed "ada".
        await reloaded.MergeFrom(new TextInputItem(packed, context));

        Assert.Equal("bob", reloaded.Value);
    }

    /// <summary>
    /// Returns the same template for any identity, which is enough for unpacking this single item.
    /// </summary>
    private sealed class Habitat(InteractionItemTemplate template) : IInteractionItemHabitat
    {
        public FilingAssistant FilingAssistant => null;
        public InteractionItemTemplate FindInteractionItemTemplate(Guid identity) => template;
    }
}
