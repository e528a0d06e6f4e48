/*
 * Checks runtime objects of the flow engine: filtering of a selectable list, merging a reloaded
 * text input with one rebuilt from its packed form, writing an end-of-workflow resting state as
 * JSON and reading it back, and rebuilding a list selection from its packed form. The items are
 * packed with a context that has a Habitat pushed onto it. The Habitat class at the end answers
 * every template lookup with the single template it was built with and has no filing assistant.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.Step;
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
        // Two rows in separate groups: pear in fruit at index 0 and carrot in veg at index 1.
        list.WithRows(new[]
        {
            new SelectableListRow(list, 0, "pear", "", "", "fruit", noScan),
            new SelectableListRow(list, 1, "carrot", "", "", "veg", noScan),
        });

        // Filtering on "ca" and then narrowing to "car" leaves only carrot, yet its group veg must
        // keep index 1 from the full list instead of being renumbered to 0.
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
        // The packed item holds ada; the reloaded item built from the same template holds bob.
        var packed = (PackedTextInputItem)new TextInputItem(template, "Name?", "ada", false, habitat).Pack(context);
        var reloaded = new TextInputItem(template, "Name?", "bob", false, habitat);

        // Merging the item rebuilt from its packed form into the reloaded one must leave bob, even
        // under KeepMyChanges, because the rebuilt text was not changed by the user.
        await reloaded.MergeFrom(new TextInputItem(packed, context));

        Assert.Equal("bob", reloaded.Value);
    }

    [Fact]
    public async Task AnEndedWorkflowReadBackKeepsItsResultAndNextWorkflow()
    {
        var workflow = ElbeRix.Flow.Engine.Model.Workflow.Create(Guid.NewGuid(), Guid.NewGuid(), new[] { new Lane(LaneMode.OnlineOnly) });
        var next = Guid.NewGuid();
        var result = RecordTrinket.Single("total", StringTrinket.Create("42"));
        // The end step instance carries the result record and the next workflow id, which the
        // resting state's linked transition also takes.
        var end = new EndStepInstance(new EndStep(workflow, new[] { "total" }, next, Guid.NewGuid(), null), result, next, Guid.NewGuid(), new TrinketDictionary());
        var state = new EndOfWorkflowRestingState(Guid.NewGuid(), new TrinketDictionary(), new[] { end }, null, result, new LinkedWorkflowTransition(next, end.NextWorkflowIdentifierOrEmpty, end.LinkedStartTrinkets));
        var host = new EngineHost();
        var context = host.CreatePackingContext();
        // WriteManual serializes the whole state to a JSON string; reading it back uses a fresh
        // host context with the workflow pushed onto it.
        var json = await context.Writer.WriteManual(state, context);

        var read = (EndOfWorkflowRestingState)await context.Writer.ReadManual(new StringReader(json), host.CreatePackingContext().Push(workflow));

        // The null-conditional operators turn a missing result or transition into a failed
        // comparison instead of an exception.
        Assert.Equal("42", read.ResultOrNull?["total"].ToString());
        Assert.Equal(next, read.NextWorkflowOrNull?.LinkedVersionIdentifier);
    }

    [Fact]
    public void AListSelectionRestoredFromItsPackedFormKeepsItsSettings()
    {
        var template = new ListSelectionItemTemplate("pick", null, true, ListSelectionInlineOption.Open, null, false, TemplateString.Empty, null,
            LocalizedTemplateString.FromString("en", "Pick"), false, Array.Empty<string>(), true, ReloadMergeStrategy.KeepMyChanges);
        var habitat = new Habitat(template);
        // This test uses the LegacyPacking context from ModelTests instead of the host's packing
        // context.
        var context = LegacyPacking.CreateContext().Push<IInteractionItemHabitat>(habitat);
        // The list has no rows, so the checks after the rebuild depend only on the settings kept
        // in the packed form, not on any selection.
        var packed = (PackedListSelectionItem)new ListSelectionItem("Pick", true, true, ListSelectionInlineOption.Open,
            new SelectableListRowCollection(false).WithRows(Array.Empty<SelectableListRow>()), template, false, habitat).Pack(context);

        var restored = new ListSelectionItem(packed, context);

        Assert.True(restored.IsOutputAcceptable);
        Assert.True(restored.AutoShow);
        Assert.Equal(ListSelectionInlineOption.Open, restored.InlineOption);
    }

    /// <summary>
    /// Returns the template it was built with for any identity, and no filing assistant.
    /// </summary>
    private sealed class Habitat(InteractionItemTemplate template) : IInteractionItemHabitat
    {
        public FilingAssistant FilingAssistant => null;
        public InteractionItemTemplate FindInteractionItemTemplate(Guid identity) => template;
    }
}
