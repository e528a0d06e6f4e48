/*
 * Tests the Flow engine directly. FlowScript expressions and programs are evaluated against
 * variable spaces built by Vars. Other tests cover an SQLite-backed table query through the local
 * DiskTreasurer and SqlitePlatform adapters, joins, like, XML and JSON lookups, ordering, a
 * machine workflow, and a split whose spawned handover fails. A user workflow is written to JSON
 * and read back before it runs. DiskTreasurer stores treasures as files in a per-instance
 * temporary folder. SqlitePlatform wraps Microsoft.Data.Sqlite connections, commands, transactions
 * and readers, so that commands created after BeginTransaction join that transaction.
 */
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using Client.Glossary;
using Microsoft.Data.Sqlite;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Workflow.Tests;

public class EngineTests
{
    /// <summary>
    /// Builds a TrinketDictionary from name-value pairs; called with no pairs, it gives an empty
    /// variable space.
    /// </summary>
    private static ITrinketSpace Vars(params (string Name, Trinket Value)[] vars)
    {
        var dictionary = new TrinketDictionary();
        foreach (var (name, value) in vars)
            dictionary.Add(name, value);
        return dictionary;
    }

    /// <summary>
    /// The cast throws InvalidCastException when the result is not numeric, which fails the calling
    /// test.
    /// </summary>
    private static decimal Number(Trinket trinket) => ((NumericTrinket)trinket).DecimalValue;

    [Fact]
    public async Task EvaluatesExpressions()
    {
        var vars = Vars(("a", NumericTrinket.Create(3)), ("name", StringTrinket.Create("Flow")));

        // With a = 3, a * 2 + 1 gives 3 * 2 + 1 = 7.
        Assert.Equal(7m, Number(await new FlowScriptExpression("a * 2 + 1").Evaluate(vars)));
        Assert.Equal("Flow engine", (await new FlowScriptExpression("name + ' engine'").Evaluate(vars)).ToString());
        Assert.Equal("FLOW", (await new FlowScriptExpression("Upper(name)").Evaluate(vars)).ToString());
    }

    [Fact]
    public async Task RunsProgramWithModuleCall()
    {
        // With a = 3, Math.Abs(3 - 10) gives 7, which the program returns through x.
        var result = await new FlowScriptProgram("let x = Math.Abs(a - 10); return x;", FlowScriptContext.None)
            .Execute(Vars(("a", NumericTrinket.Create(3))));

        Assert.Equal(7m, Number(result));
    }

    [Fact]
    public async Task ReportsSyntaxError()
    {
        // The expression ends after the operator, so evaluation is expected to raise
        // SyntaxException.
        await Assert.ThrowsAsync<SyntaxException>(async () => await new FlowScriptExpression("a +").Evaluate(Vars(("a", NumericTrinket.Create(1)))));
    }

    [Fact]
    public async Task QueriesTableThroughSqliteProvider()
    {
        // Two in-memory rows: tea at price 3 and cake at price 8.
        var rows = new MemoryTableTrinketDataProvider(new[] { "name", "price" }, new[]
        {
            new Trinket[] { StringTrinket.Create("tea"), NumericTrinket.Create(3) },
            new Trinket[] { StringTrinket.Create("cake"), NumericTrinket.Create(8) },
        });
        // The row type comes from a TableVariable with the same column names, so the SQLite table
        // gets matching columns.
        var rowType = new TableVariable("_", new[] { "name", "price" }).ComplexContents;
        // The memory rows are read into an SQLite-backed provider, with storage from DiskTreasurer
        // and connections from SqlitePlatform.
        var provider = await SQLiteTableProvider.FromReader(await rows.GetReader(), rowType, new DiskTreasurer(), new SqlitePlatform());
        var table = new TableTrinket(provider);

        // Only cake has a price above 5 (8 > 5), so First returns that row and .name gives "cake".
        var found = await new FlowScriptExpression("First(items where price > 5).name").Evaluate(Vars(("items", table)));

        Assert.IsType<SQLiteTableProvider>(provider);
        Assert.Equal("cake", found.ToString());
    }

    [Fact]
    public async Task InnerJoinPairsEveryRowOfEqualKeys()
    {
        var left = new TableTrinket(new MemoryTableTrinketDataProvider(new[] { "k", "l" }, new[]
        {
            new Trinket[] { NumericTrinket.Create(2), StringTrinket.Create("a") },
            new Trinket[] { NumericTrinket.Create(2), StringTrinket.Create("b") },
        }));
        var right = new TableTrinket(new MemoryTableTrinketDataProvider(new[] { "rk", "r" }, new[]
        {
            new Trinket[] { NumericTrinket.Create(1), StringTrinket.Create("x") },
            new Trinket[] { NumericTrinket.Create(2), StringTrinket.Create("y") },
            new Trinket[] { NumericTrinket.Create(2), StringTrinket.Create("z") },
        }));

        // Both left rows have k = 2, and two right rows have rk = 2 while the rk = 1 row has no
        // partner. The join therefore yields 2 × 2 = 4 rows.
        var count = await new FlowScriptExpression("Count(lt inner join rt on k = rk)").Evaluate(Vars(("lt", left), ("rt", right)));

        Assert.Equal(4m, Number(count));
    }

    [Fact]
    public async Task LikeMatchesAfterPercentSign()
    {
        // Evaluates with no variables and unwraps the BooleanTrinket result.
        async Task<bool> Like(string text) => ((BooleanTrinket)await new FlowScriptExpression(text).Evaluate(Vars())).Value;

        // % takes "a", leaving "ab" to match literally.
        Assert.True(await Like("'aab' like '%ab'"));
        // % takes "a" and _ takes "b", leaving "cd".
        Assert.True(await Like("'abcd' like '%_cd'"));
        // Without wildcards the pattern must match the whole text, so "abb" does not match "ab".
        Assert.False(await Like("'abb' like 'ab'"));
    }

    [Fact]
    public async Task FindsXmlGetAndJsonGet()
    {
        // The XPath /a/b selects the inner element's text, and the JSONPath $.a selects the
        // top-level property.
        Assert.Equal("Anna", (await new FlowScriptExpression("XMLGet('<a><b>Anna</b></a>', '/a/b')").Evaluate(Vars())).ToString());
        Assert.Equal("Anna", (await new FlowScriptExpression("JSONGet('{\"a\": \"Anna\"}', '$.a')").Evaluate(Vars())).ToString());
    }

    [Fact]
    public async Task OrderBySortsRowsInMemory()
    {
        var table = new TableTrinket(new MemoryTableTrinketDataProvider(new[] { "k", "l" }, new[]
        {
            new Trinket[] { NumericTrinket.Create(2), StringTrinket.Create("a") },
            new Trinket[] { NumericTrinket.Create(1), StringTrinket.Create("b") },
        }));

        // The rows are k = 2 with "a" and k = 1 with "b"; ordering by k puts k = 1 first, so First
        // gives "b".
        var first = await new FlowScriptExpression("First(t order by k).l").Evaluate(Vars(("t", table)));

        Assert.Equal("b", ((StringTrinket)first).Value);
    }

    [Fact]
    public async Task RunsMachineWorkflowToEnd()
    {
        var workflow = FlowWorkflow.Create(Guid.NewGuid(), Guid.NewGuid(), new[] { new Lane(LaneMode.Machine) });
        // The entry point declares the input variable a, which the assignment reads.
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow, null, new WorkflowVariableCollection { new SimpleVariable("a") }, false));
        var assign = new AssignmentStep(workflow, new Assignment("total", new TemplateString("{a * 2}")));
        var end = new EndStep(workflow, new[] { "total" }, Guid.Empty, Guid.Empty, null);
        start.Connection = new Connection(assign);
        assign.Connection = new Connection(end);

        var context = await new EngineHost { SQLitePlatform = new SqlitePlatform() }.CreateExecutionContext(workflow.Version, Guid.NewGuid(), null, null);
        // a is 21, so the template {a * 2} assigns total = 42, which the end step returns.
        var execution = await MachineWorkflowExecution.Create(workflow, context, new NoNeighborHood(), Vars(("a", NumericTrinket.Create(21))));
        var result = await execution.RunAsync(new TimeMeasurement(), CancellationToken.None);

        Assert.Equal(42m, Number(result.RecordTrinket["total"]));
    }

    [Fact]
    public async Task ASplitWhoseSpawnedStepFailsItsDataNodeFails()
    {
        var workflow = FlowWorkflow.Create(Guid.NewGuid(), Guid.NewGuid(), new[] { new Lane(LaneMode.OnlineOnly) });
        // The test expects this assertion step, reached through the spawned handover, to make the
        // split report a WorkflowAssertionFailure.
        var check = new AssertionStep(LocalizedTemplateString.FromString("en", "Stop"), new RuleSet("1 = 1"), workflow, Enumerable.Empty<DataNode>());
        // The handover's single connection leads to a step container on the workflow's default
        // lane that holds one data node for the assertion step.
        var handover = new HandoverStep(new HandoverStepContainer(new List<string>(), false, null, null, null, null, new SingleConnectionStepContainer(null,
            new WorkflowStepContainer(Guid.NewGuid(), null, workflow.DefaultLane.Identity, new[] { new DataNode(check) }))), new EngineHost().CreatePackingContext().Push(workflow));
        var split = new SplitStep(workflow);
        split.SpawnConnections.Add(new Connection(handover));
        var context = await new EngineHost().CreateExecutionContext(workflow.Version, Guid.NewGuid(), null, null);

        // A new split instance is advanced with empty variables and no earlier step instances.
        var result = await new SplitStepInstance(split).NextAsync(Vars(), context, new NoNeighborHood(), Array.Empty<WorkflowStepInstance>(),
            CreationType.New, new TimeMeasurement(), CancellationToken.None);

        Assert.IsType<WorkflowAssertionFailure>(result.Failure);
    }

    [Fact]
    public async Task RunsLoadedUserWorkflowThroughUserStep()
    {
        var workflow = FlowWorkflow.Create(Guid.NewGuid(), Guid.NewGuid(), new[] { new Lane(LaneMode.OnlineOnly) });
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        // The input is named "name", the variable the greeting later reads through Upper(name).
        var input = new TextInputItemTemplate("name", false, false, false, false, true, false,
            LocalizedTemplateString.FromString("en", "Name?"), null, InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges);
        var ask = new UserStep(workflow, Enumerable.Empty<DataNode>(), false, false, 0, TemplateString.Empty, false, null, input);
        var greet = new AssignmentStep(workflow, new Assignment("greeting", new TemplateString("{Upper(name) + '!'}")));
        var end = new EndStep(workflow, new[] { "greeting" }, Guid.Empty, Guid.Empty, null);
        start.Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(LocalizedTemplateString.FromString("en", "Next"), greet));
        greet.Connection = new Connection(end);

        var host = new EngineHost { SQLitePlatform = new SqlitePlatform() };
        var loaded = await Reload(workflow, host);
        // The reloaded workflow has exactly one user entry point, which starts the execution.
        var execution = await UserWorkflowExecution.Create(loaded.FindUserEntryPoints(Array.Empty<string>()).Single(), host, null, null);

        // The first MoveForward must report true and leave the execution at the user step read
        // next.
        Assert.True((await execution.MoveForward()).Result);
        var userStep = execution.State.AsUser().UserStepInstance;
        ((TextInputItem)userStep.InteractionItems.Single()).Value = "ada";
        userStep.SelectedExitOrNull = userStep.Exits.First();
        // The second MoveForward must report false and bring the execution to its end.
        Assert.False((await execution.MoveForward()).Result);

        // Upper("ada") + "!" gives "ADA!".
        Assert.Equal("ADA!", execution.State.AsEnd().ResultOrNull["greeting"].ToString());
    }

    /// <summary>
    /// Writes the model with the engine's JSON converters and reads it back.
    /// </summary>
    private static async Task<FlowWorkflow> Reload(FlowWorkflow workflow, EngineHost host)
    {
        // Writing and reading use separate packing contexts, so the read cannot depend on state
        // left over from the write.
        var context = host.CreatePackingContext();
        var json = new StringWriter();
        await context.Writer.WriteManual(workflow, json, context);
        return (FlowWorkflow)await context.Writer.ReadManual(new StringReader(json.ToString()), host.CreatePackingContext());
    }

    /// <summary>
    /// Keeps each treasure as a file in a fresh temporary folder.
    /// </summary>
    private sealed class DiskTreasurer : IDiskTreasurer
    {
        /// <summary>
        /// The folder is created once per instance, when the instance is constructed.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        /// <summary>
        /// The file name is the treasure's identity, so saving the same identity again overwrites
        /// the same file.
        /// </summary>
        private string PathOf(Treasure treasure) => Path.Combine(_folder, treasure.Identity.ToString());

        /// <summary>
        /// File.OpenRead throws FileNotFoundException for a treasure that was never saved.
        /// </summary>
        public Task<Stream> OpenTreasure(Treasure treasure) => Task.FromResult<Stream>(File.OpenRead(PathOf(treasure)));

        public ValueTask<bool> ContainsTreasure(Treasure treasure) => new(File.Exists(PathOf(treasure)));

        public async Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, TreasureId id)
        {
            var treasure = new Treasure(id);
            // await using closes the file before the returned task completes, so readers see the
            // finished content.
            await using var stream = File.Create(PathOf(treasure));
            await writer(stream);
            return treasure;
        }

        /// <summary>
        /// Downloading does nothing, because every treasure is kept locally.
        /// </summary>
        public Task DownloadTreasure(ConnectorId connectorId, TreasureId treasureId, CancellationToken cancellationToken) => Task.CompletedTask;

        /// <summary>
        /// createDirectory is ignored; the folder already exists.
        /// </summary>
        public ValueTask<IDiskPath> GetPath(Treasure treasure, bool createDirectory) => new(new DiskPath(PathOf(treasure)));

        public bool CanGetPaths() => true;

        private sealed class DiskPath(string path) : IDiskPath
        {
            public ValueTask<string> GetPath() => new(path);
            public void Dispose() { }
        }
    }

    /// <summary>
    /// The engine's SQLite platform on Microsoft.Data.Sqlite. Commands join the connection's open
    /// transaction, as that provider requires.
    /// </summary>
    private sealed class SqlitePlatform : ISQLitePlatform
    {
        public ValueTask<ISQLiteConnection> Connect(IDiskPath diskPath)
        {
            // Pooling=False makes Dispose close the database file instead of keeping the
            // connection in a pool.
            var connection = new SqliteConnection("Data Source=" + diskPath.GetPath().Result + ";Pooling=False");
            connection.Open();
            return new(new Connection(connection));
        }

        private sealed class Connection(SqliteConnection connection) : ISQLiteConnection
        {
            /// <summary>
            /// Holds the transaction begun most recently; it is null before the first
            /// BeginTransaction.
            /// </summary>
            private SqliteTransaction _transaction;

            public ISQLiteCommand CreateCommand(string commandText)
            {
                var command = connection.CreateCommand();
                command.CommandText = commandText;
                command.Transaction = _transaction;
                return new Command(command);
            }

            /// <summary>
            /// The new transaction is stored before it is wrapped, so later CreateCommand calls
            /// attach it to their commands.
            /// </summary>
            public ISQLiteTransaction BeginTransaction() => new Transaction(_transaction = connection.BeginTransaction());

            public void Dispose() => connection.Dispose();
        }

        private sealed class Command(SqliteCommand command) : ISQLiteCommand
        {
            public ISQLiteReader ExecuteQuery() => new Reader(command.ExecuteReader());
            /// <summary>
            /// Convert.ChangeType turns the scalar, for example a 64-bit count, into T; a null
            /// scalar makes it throw when T is a value type.
            /// </summary>
            public T ExecuteScalar<T>() => (T)Convert.ChangeType(command.ExecuteScalar(), typeof(T));
            public object ExecuteScalar() => command.ExecuteScalar();
            public void ExecuteNonQuery() => command.ExecuteNonQuery();
            /// <summary>
            /// Parameters are registered with a ":" prefix, so SQL refers to them as :name.
            /// </summary>
            public void AddParameter(string name, object value) => command.Parameters.AddWithValue(":" + name, value);
            public void Dispose() => command.Dispose();
        }

        private sealed class Transaction(SqliteTransaction transaction) : ISQLiteTransaction
        {
            public void Commit() => transaction.Commit();
            public void Rollback() => transaction.Rollback();
            public void Dispose() => transaction.Dispose();
        }

        private sealed class Reader(SqliteDataReader reader) : ISQLiteReader
        {
            public bool Read() => reader.Read();
            public object GetValue(int index) => reader.GetValue(index);
            /// <summary>
            /// Looks the column up by name instead of by position.
            /// </summary>
            public object GetValue(string name) => reader[name];
            public int FieldCount => reader.FieldCount;
            public void Dispose() => reader.Dispose();
        }
    }
}
