/*
 * Covers the flow engine's persistence and execution. One test builds a workflow from an entry
 * point taking a, an assignment total = a * 2 and an end step returning total, writes it to JSON
 * and reads it back through the engine host's writer, then runs the loaded workflow with a = 21
 * and expects 42. The other round-trips a Note through a PackingKit, where Pack produces a
 * PackedNote and the constructor taking a PackedNote rebuilds it.
 */
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Reflection;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

using Workflow.Tests;

namespace Net48.Tests;

public class EngineTests
{
    [Fact]
    public async Task LoadsWorkflowWithEngineConvertersAndRunsItToItsEnd()
    {
        var workflow = FlowWorkflow.Create(Guid.NewGuid(), Guid.NewGuid(), new[] { new Lane(LaneMode.Machine) });
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow, null, new WorkflowVariableCollection { new SimpleVariable("a") }, false));
        var assign = new AssignmentStep(workflow, new Assignment("total", new TemplateString("{a * 2}")));
        var end = new EndStep(workflow, new[] { "total" }, Guid.Empty, Guid.Empty, null);
        // Chains the entry point to the assignment and the assignment to the end step, the order
        // the run follows.
        start.Connection = new Connection(assign);
        assign.Connection = new Connection(end);
        var host = new EngineHost();
        var json = new StringWriter();
        await host.Writer.WriteManual(workflow, json, host.CreatePackingContext());
        // The workflow that was read back is the one run, so the test also covers serialization
        // through the engine's converters.
        var loaded = (FlowWorkflow)await host.Writer.ReadManual(new StringReader(json.ToString()), host.CreatePackingContext());

        var context = await host.CreateExecutionContext(loaded.Version, Guid.NewGuid(), null, null);
        // a is keyed by the entry point's variable name; 21 doubled by {a * 2} gives the 42
        // asserted below.
        var vars = new TrinketDictionary { { "a", NumericTrinket.Create(21) } };
        var result = await (await MachineWorkflowExecution.Create(loaded, context, new NoNeighborHood(), vars)).RunAsync(new TimeMeasurement(), CancellationToken.None);

        Assert.Equal(42m, ((NumericTrinket)result.RecordTrinket["total"]).DecimalValue);
    }

    /// <summary>
    /// The packed form of Note that the writer serializes.
    /// </summary>
    public class PackedNote : PackingContainer
    {
        public PackedString Text { get; set; }
    }

    public class Note : ICanBePacked
    {
        public string Text;
        public Note(string text) => Text = text;
        /// <summary>
        /// Takes Text from the packed form that Pack produces, so a round trip restores it.
        /// </summary>
        public Note(PackedNote packed, PackingContext context) => Text = packed.Text;
        public PackingContainer Pack(PackingContext packingContext) => new PackedNote { Text = Text };
    }

    [Fact]
    public void PacksAndUnpacksThroughPackingContext()
    {
        // Separate kits write and read, so the read depends only on the written text.
        PackingKit Kit() => new(new ReflectionFormatter(typeof(EngineTests).Assembly), new JsonDotNetWriter(), new ReflectionTypeResolver(), new JsonTypeConverterResolver());

        // Non-ASCII text checks that characters survive the JSON round trip.
        Assert.Equal("ünïcode ✓", Kit().ReadAndUnpack<Note>(Kit().PackAndWrite(new Note("ünïcode ✓"))).Text);
    }
}
