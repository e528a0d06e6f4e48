/*
 * Checks the flow engine's model in three areas: which variable names are kept when a user step
 * and the steps connected after it are walked, how a location input and a list of .NET structs
 * turn into values, and whether templates and steps keep their settings through a round trip in
 * packed form. The round-trip tests share one pattern: build the object, pack it with a context
 * from LegacyPacking, build a new object from the packed form with the same context, and compare
 * settings. Where the object is a step, the workflow is pushed onto the context before packing.
 * Two tests also check runtime behaviour: starting a workflow and role checks on entry points.
 */
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Reflection;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Workflow.Tests;

/// <summary>The engine's model (093): what a consolidated state keeps, and how inputs and .NET objects become values.</summary>
public class ModelTests
{
    /// <summary>
    /// Wraps plain text as an English localized template, used for the labels and prompts below.
    /// </summary>
    private static LocalizedTemplateString Text(string text) => LocalizedTemplateString.FromString("en", text);

    [Fact]
    public void ConsolidationKeepsTheVariablesOfDataSourcesAndOfStepsAfterThem()
    {
        var workflow = FlowWorkflow.Create(Guid.NewGuid(), Guid.NewGuid(), new[] { new Lane(LaneMode.OnlineOnly) });
        var lookup = new AssignmentStep(workflow, new Assignment("regions", new TemplateString("{region}")));
        var source = new AssignmentStep(workflow, new Assignment("rows", new TemplateString("{filter}")));
        var after = new AssignmentStep(workflow, new Assignment("total", new TemplateString("{amount * 2}")));
        var end = new EndStep(workflow, new[] { "total" }, Guid.Empty, Guid.Empty, null);
        // The chain is current, review, source, after, end; lookup and source are data nodes of
        // the two user steps, and after runs once source has run.
        var current = new UserStep(workflow, new[] { new DataNode(lookup) }, false, false, 0, TemplateString.Empty, false, null,
            new NumericInputItemTemplate("amount", Text("Amount"), null, false, ReloadMergeStrategy.KeepMyChanges));
        var review = new UserStep(workflow, new[] { new DataNode(source) }, false, false, 0, TemplateString.Empty, false, null,
            new TimePickerItemTemplate("time", Text("Time"), null, true, ReloadMergeStrategy.KeepMyChanges));
        current.Connections.Add(new UserStepConnection(Text("Next"), review));
        review.Connections.Add(new UserStepConnection(Text("Next"), source));
        source.Connection = new Connection(after);
        after.Connection = new Connection(end);

        // Gathers current plus every step reachable through its connections, with an empty list of
        // earlier instances, then collects the variable names that those steps' templates
        // reference.
        var finder = new UsedTrinketsFinder();
        var names = finder.GetReferencedVariableNames(
            finder.GetCurrentAndAllConnectedSteps(current, current.ConnectedSteps, Array.Empty<WorkflowStepInstance>()));

        // region comes from current's own data node, filter from the data node of a later step,
        // and amount from the assignment after that source; only inclusion is checked, not the
        // exact set of names.
        Assert.Contains("region", names);
        Assert.Contains("filter", names);
        Assert.Contains("amount", names);
    }

    [Fact]
    public async Task ALocationWithoutDefaultStartsEmpty()
    {
        // The workflow needs an entry point connected to the user step, which ends in an EndStep,
        // so that the execution has a step to move to.
        var workflow = FlowWorkflow.Create(Guid.NewGuid(), Guid.NewGuid(), new[] { new Lane(LaneMode.OnlineOnly) });
        var start = new UserEntryPoint(workflow);
        workflow.AddEntryPoint(start);
        var ask = new UserStep(workflow, Enumerable.Empty<DataNode>(), false, false, 0, TemplateString.Empty, false, null,
            new LocationInputItemTemplate("where", Text("Where?"), null, Text("No fix"), false, ReloadMergeStrategy.KeepMyChanges));
        start.Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(Text("Next"), new EndStep(workflow, new[] { "where" }, Guid.Empty, Guid.Empty, null)));

        var execution = await UserWorkflowExecution.Create(start, new EngineHost(), null, null);
        // The first move from the entry point must succeed before the user step's state can be
        // read.
        Assert.True((await execution.MoveForward()).Result);

        // The step has only the location item, so Single picks it; with no default its value is
        // the empty string and the item reports that value as not acceptable output.
        var location = (LocationInputItem)execution.State.AsUser().UserStepInstance.InteractionItems.Single();
        Assert.Equal(string.Empty, location.Value);
        Assert.False(location.IsOutputAcceptable);
    }

    [Fact]
    public async Task AListOfStructsBecomesATableWithARowPerItem()
    {
        var pairs = new List<KeyValuePair<string, int>> { new("tea", 3), new("cake", 8) };

        // The list is converted through its runtime type into a table kept in memory; each struct
        // becomes one row with a Key column.
        var table = (TableTrinket)await EngineConverter.ObjectToTrinketAsync(pairs.GetType(), pairs, new InMemoryTreasurer(), TableTrinketFactory.StoreInMemoryFactory());

        var keys = new List<string>();
        // The using block disposes the reader after all rows are read; each row is turned into a
        // record by the table's field names, so the keys come back in list order: tea, then cake.
        using (var reader = await table.GetReader())
            while (await reader.Read())
                keys.Add(reader.ToRecordTrinket(table.FieldNames)["Key"].ToString());
        Assert.Equal(new[] { "tea", "cake" }, keys);
    }

    [Fact]
    public void AChecklistTemplateRestoredFromItsPackedFormKeepsItsMergeSettings()
    {
        // The last two arguments are the settings under test: the reload merge strategy
        // KeepTheirChanges and the unique id column "code".
        var template = new CheckListSubTaskTemplate(Text("Check"), Array.Empty<LocalizedTemplateString>(), Guid.NewGuid(), "checked",
            new WorkflowVariableCollection(), "icon", Array.Empty<SubTaskItemBlurbTemplate>(), new VariableMappingCollection(),
            Array.Empty<SubTaskItemBlurbTemplate>(), false, Text("New"), Text("Done"), VariableUsage.Table("items"), "row",
            ReloadMergeStrategy.KeepTheirChanges, "code");
        var context = LegacyPacking.CreateContext();

        // Pack gives the packed form, and the constructor that takes a packed object and the same
        // context rebuilds the template from it.
        var restored = new CheckListSubTaskTemplate((PackedCheckListSubTaskTemplate)template.Pack(context), context);

        Assert.Equal("code", restored.UniqueIdColumn);
        Assert.Equal(ReloadMergeStrategy.KeepTheirChanges, restored.ReloadMergeStrategy);
    }

    [Fact]
    public void AListSelectionTemplateRestoredFromItsPackedFormKeepsItsSettings()
    {
        var template = new ListSelectionItemTemplate("pick", VariableUsage.Table("items"), false, ListSelectionInlineOption.Open, null, false, TemplateString.Empty, null,
            Text("Pick"), false, Array.Empty<string>(), true, ReloadMergeStrategy.KeepMyChanges);
        var context = LegacyPacking.CreateContext();

        // The cast to ICanBePacked reaches Pack through the interface; AllowEmpty and InlineOption
        // must match the values given to the first template.
        var restored = new ListSelectionItemTemplate((PackedListSelectionItemTemplate)((ICanBePacked)template).Pack(context), context);

        Assert.True(restored.AllowEmpty);
        Assert.Equal(ListSelectionInlineOption.Open, restored.InlineOption);
    }

    [Fact]
    public void AHeaderRestoredFromItsPackedFormKeepsItsHideCondition()
    {
        // The hide condition is set by an initializer, after construction, so the round trip must
        // carry a property that no constructor argument sets.
        var header = new HeaderItemTemplate(Text("Title")) { ConditionToHideTemplate = new TemplateString("{done}") };
        var context = LegacyPacking.CreateContext();

        var restored = new HeaderItemTemplate((PackedHeaderItemTemplate)header.Pack(context), context);

        Assert.Equal("{done}", restored.ConditionToHideTemplate.ToString());
    }

    [Fact]
    public void AComputedColumnRestoredFromItsPackedFormStaysScannable()
    {
        var column = new ComputedColumnTemplate(Guid.NewGuid(), "total", Text("Total"), new TemplateString("{a * 2}"), Array.Empty<Guid>(),
            GridColumnSize.Small, true, GridColumnSizeMode.Clip, TemplateString.Empty, true);
        var context = LegacyPacking.CreateContext();

        // The restored column must still report Scannable as true after the round trip.
        var restored = new ComputedColumnTemplate((PackedComputedColumnTemplate)column.Pack(context), context);

        Assert.True(restored.Scannable);
    }

    [Fact]
    public void APushStepRestoredFromItsPackedFormKeepsItsTargetVersion()
    {
        var workflow = FlowWorkflow.Create(Guid.NewGuid(), Guid.NewGuid(), new[] { new Lane(LaneMode.OnlineOnly) });
        var version = Guid.NewGuid();
        // The context has the workflow pushed onto it, so the step is packed and rebuilt in the
        // scope of its workflow.
        var context = LegacyPacking.CreateContext().Push(workflow);

        var restored = new PushStep((PackedPushStep)new PushStep(workflow, version).Pack(context), context);

        Assert.Equal(version, restored.VersionId);
    }

    [Fact]
    public void AUserStepRestoredFromItsPackedFormKeepsItsReloadAndForwardSettings()
    {
        var workflow = FlowWorkflow.Create(Guid.NewGuid(), Guid.NewGuid(), new[] { new Lane(LaneMode.OnlineOnly) });
        // The three true flags, the 2000 delay and the {ready} template are the values compared
        // after the round trip.
        var step = new UserStep(workflow, Enumerable.Empty<DataNode>(), true, true, 2000, new TemplateString("{ready}"), true, null);
        var context = LegacyPacking.CreateContext().Push(workflow);

        // This round trip goes through the generic Packer and Unpacker instead of calling Pack and
        // the packed-form constructor directly.
        var restored = Unpacker.Unpack<UserStep>(Packer.Pack(step, context), context);

        Assert.True(restored.AllowReloading && restored.AllowAutoForward && restored.PreventGoingBack);
        Assert.Equal(2000, restored.AutoForwardDelay);
        Assert.Equal("{ready}", restored.AutoForwardTemplate.ToString());
    }

    [Fact]
    public void AnEntryPointWithRolesStartsOnlyForThoseRoles()
    {
        var workflow = FlowWorkflow.Create(Guid.NewGuid(), Guid.NewGuid(), new[] { new Lane(LaneMode.OnlineOnly) });
        // The only entry point names one role, so Portal/Users is refused and
        // Portal/Administrators is accepted.
        workflow.AddEntryPoint(new UserEntryPoint(workflow, new[] { "Portal/Administrators" }));

        Assert.False(workflow.CanBeStarted(new[] { "Portal/Users" }));
        Assert.True(workflow.CanBeStarted(new[] { "Portal/Administrators" }));
    }
}

/// <summary>
/// A packing context for the engine's packed form: nested parts unpack to the types they name.
/// </summary>
internal static class LegacyPacking
{
    /// <summary>
    /// Each call returns a new context built from a reflection formatter over the engine model's
    /// assembly, a JsonDotNetWriter, the reflection type resolver and the engine's default type
    /// converters, so what one test pushes onto its context is not seen by another.
    /// </summary>
    public static PackingContext CreateContext() =>
        new(new ReflectionFormatter(typeof(FlowWorkflow).Assembly), new JsonDotNetWriter(), ReflectionTypeResolver.Instance, FlowEngineTypeConverters.DefaultResolver);
}
