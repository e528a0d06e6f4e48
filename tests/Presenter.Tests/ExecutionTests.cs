/*
 * End-to-end tests run published workflows through a logged-in client and its execution screen,
 * and unit tests check single presenter pieces against DispatchProxy fakes. The end-to-end tests
 * follow one path. They publish a workflow to the shared ServerFixture, start and log in a Client,
 * open the home screen and click the workflow's menu item. They then wait for
 * TransitionedToExecutionView to deliver the job id, build the screen with Screen, work the user
 * step and assert on the events the server recorded. The class is also its own IWalkLoggerService.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Execution.Scanning;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Impl.Authentication;
using ElbeRix.Flow.Client.Presenter.Impl.Execution;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Logic;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.Presenter.ViewModels.Misc;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Text;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Presenter.Tests;

/// <summary>
/// xUnit shares one ServerFixture among all tests of the class, so workflows from other tests are
/// published too. Each test therefore picks its menu item by a title no other test uses.
/// </summary>
public class ExecutionTests(ServerFixture server) : IClassFixture<ServerFixture>, IWalkLoggerService
{
    /// <summary>
    /// The test class is handed to ExecutionBridge as its IWalkLoggerService; returning null gives
    /// the bridge no walk logger.
    /// </summary>
    public IWalkLogger GetLoggerOrNull() => null;

    /// <summary>
    /// Wraps plain text as a template in language "en"; it is used for field labels, list rows and
    /// button texts.
    /// </summary>
    private static LocalizedTemplateString Text(string text) => LocalizedTemplateString.FromString("en", text);

    /// <summary>
    /// The execution screen of a started job, joined the way the host joins it.
    /// </summary>
    public async Task<ExecutionViewModel> Screen(Client client, Guid jobId)
    {
        // The runtime session is the one stored by the login. Without it this is null, and
        // GetActiveJob below fails, so Screen needs a logged-in client.
        var session = client.State.ReadRuntimeSession().Otherwise(() => null);
        var tr = client.Translations;
        var dispatcher = client.Errors;
        // Services the tests don't touch are null or no-op lambdas, and the client's Device fills
        // several service slots. The same CombinedUserStepExits mode is passed to
        // ExecutionViewPresenter below.
        var controls = new ControlPresenterFactory(ControlPresenterModes.CombinedUserStepExits, default,
            new ControlPresenterStrings(new FileGalleryStrings(tr), new CameraStrings(tr), new GpsStrings(() => tr), new ListSelectionStrings(tr),
                new GridStrings(tr), new CalendarStrings(tr), new ImageViewerStrings(tr), new UserStepStrings(tr), new SignatureStrings(tr),
                new MenuSelectionStrings(tr), new TimePickerStrings(tr), new ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings.DateTimeStrings(tr), new ExternalAppServiceStrings(() => tr)),
            client.Device, null, null, null, null, null, new FileReader(), null, null, null, client.Device,
            (_, _, _) => { }, (_, _, _) => { }, (_, _) => { }, (_, _) => { }, (_, _, _, _) => { }, (_, _, _, _) => { }, _ => { }, (_, _) => { },
            client.Device, new NullFeedbackService(), dispatcher, client.Device, new FilePreviewStrings(() => tr), client.Device);
        // This one saver instance is given to both the bridge and the presenter.
        var saver = new ExecutionRuntimeSessionSaver(client.State, session);
        var bluetooth = new NullBluetoothService();
        // GetActiveJob loads the job the home screen started, found by the id from
        // TransitionedToExecutionView. The bridge and the Bluetooth intention share one
        // NullBluetoothService.
        var bridge = new ExecutionBridge(session, saver, await session.GetActiveJob(jobId), controls, new DictionaryGridViewModeProvider(),
            new ExceptionCatcher(), _ => { }, ColorCode.White, new ExecutionStartInfo(jobId, Actually.No<Guid>()),
            new BleIntention(bluetooth, null, () => { }, client.Device), new NullFeedbackService(), new TriggerContainer<UserStepRestingStateId>(),
            new AutoFocusControlHandler(client.Device), new ScannerIntention(), this);
        var strings = new ExecutionStrings(tr);
        // The presenter gets its own fresh receivers and null feedback services. It shares the
        // bridge, the saver, the strings and the Bluetooth service built above.
        var presenter = new ExecutionViewPresenter(bridge, new DispatchingExecutionMutator(bridge, dispatcher), client.Device, strings,
            new UserStepStrings(tr), new JoinStepStrings(tr), new Receiver<GridInstanceId>(), new Receiver<GridInstanceId, GridRowId>(),
            new Receiver<ListSelectionInstanceId>(), new Receiver<SignatureInstanceId>(), new Receiver<CameraInstanceId>(),
            new Receiver<Guid, FileExtensionType>(), new Receiver<Guid>(), new Receiver<Guid>(), saver, new PinnedStepMemory(), new SingleReceiverAsync(),
            new NullFeedbackService(), new NullFeedbackService(), null, new DeepLinkService(client.Device), client.Device, bluetooth, new Receiver(),
            new ReloadRequestState(), new AuthenticationService(client.Device, client.Device, client.State, client.State, [], null, null), client.Device,
            ControlPresenterModes.CombinedUserStepExits, UserType.Regular, RunMode.Regular, new NullScannerListener(), client.Device);
        // The tests read only the view model's UserStepViewModel, its commands and its transition
        // events.
        return new ExecutionViewModel(presenter, client.Device, new ScreenWidthProvider(), new HomeTransitionState(), ScannerWedgeListenerMode.None,
            new GridCalculatedSizeState(), new ColumnStandardSizeLookup(50, 100, 200), strings, false);
    }

    [Fact]
    public async Task StepsThroughAUserStepToTheEnd()
    {
        // The control flow is entry, then the colors assignment, then the user step, then the
        // picked assignment, then the end step.
        var workflow = new FlowWorkflow("Form", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var column = Guid.NewGuid();
        // Splitting 'red,green,blue' on ',' makes the colors table with three rows. Its rows feed
        // both the list selection and the grid, which read each row's value.
        var colors = new AssignmentStep(workflow, new Assignment("colors", new TemplateString("{Split('red,green,blue', ',')}")));
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new TextInputItemTemplate("name", false, false, false, false, true, false, Text("Name"), null, InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges),
            new NumericInputItemTemplate("amount", Text("Amount"), null, false, ReloadMergeStrategy.KeepMyChanges),
            new DatePickerItemTemplate("day", Text("Day"), null, false, ReloadMergeStrategy.KeepMyChanges),
            new ListSelectionItemTemplate("color", new VariableUsage(WorkflowVariable.VariableType.Table, ["colors"]), false, ListSelectionInlineOption.Open,
                new ListRowTemplate(Text("{value}"), Text(""), TemplateString.Empty, TemplateString.Empty, Text("")), false, TemplateString.Empty, TemplateString.Empty, Text("Color"), false, [], false,
                ReloadMergeStrategy.KeepMyChanges),
            new GridItemTemplate("rows", Text("Rows"), new VariableUsage(WorkflowVariable.VariableType.Table, ["colors"]),
                [new TextColumnTemplate(column, "value", Text("Color"), true, new VariableUsage(WorkflowVariable.VariableType.Simple, ["value"]),
                    TemplateString.Empty, GridColumnSize.Medium, true, true, GridColumnSizeMode.Clip, TemplateString.Empty, false, ReloadMergeStrategy.KeepMyChanges)],
                [column], [], [], false, false, false, false, false, false, TemplateString.Empty, ElbeRix.Flow.Engine.Model.UI.GridRowHeight.Medium, ReloadMergeStrategy.KeepMyChanges, null));
        // After "green" is selected and the grid shows red, green, blue, picked becomes "green"
        // and firstRow becomes "red"; the end-event assertions look for both.
        var picked = new AssignmentStep(workflow, [new Assignment("picked", new TemplateString("{color.value}")),
            new Assignment("firstRow", new TemplateString("{First(rows).value}"))], []);
        var end = new EndStep(workflow, [], Guid.Empty, Guid.Empty, null);
        // The public properties name the variables whose values the assertions look for in the end
        // event's body.
        workflow.PublicProperties = new[] { "name", "amount", "day", "picked", "firstRow" }
            .Select(v => new PublicPropertyTemplate(v, new VariableUsage(WorkflowVariable.VariableType.Simple, [v]))).ToList();
        start.Connection = new Connection(colors);
        colors.Connection = new Connection(ask);
        // "Send" is the user step's only exit, which ClickDefaultUserStepButton takes below.
        ask.Connections.Add(new UserStepConnection(Text("Send"), TemplateString.Empty, picked, true, false));
        picked.Connection = new Connection(end);
        await server.Publish(workflow);
        var client = await new Client().Start();
        Assert.True(await LoginTests.LogIn(client, server.Address, "secret"));
        var home = await HomeTests.Home(client, HomeTests.Bridge(client));
        var jobId = Guid.Empty;
        // The handler stores the id of the started job, and Device.Until waits until it is set.
        home.TransitionedToExecutionView += (_, e) => jobId = e.ExecutionId;
        home.Menus.Single().Items.Single(i => i.Title == "Form").Click();
        await Device.Until(() => jobId != Guid.Empty);

        var screen = await Screen(client, jobId);
        var done = false;
        // Leaving after the end step raises TransitionedToPreviousView, which is how the test
        // learns that the job finished.
        screen.TransitionedToPreviousView += (_, _) => done = true;
        // The user step arrives asynchronously, so the test waits for it before reading its rows.
        await Device.Until(() => screen.UserStepViewModel.IsSome());
        var step = screen.UserStepViewModel.Otherwise(() => null);
        var fields = step.Rows.SelectMany(r => r.Controls).ToList();
        fields.OfType<TextInputViewModel>().Single().Value = "Ada";
        fields.OfType<NumericViewModel>().Single().Value = "42";
        fields.OfType<DatePickerViewModel>().Single().Value = new DateTime(2026, 12, 24);
        // The list is inline and open, so its rows are view models of their own; the row whose
        // text is "green" is selected.
        fields.OfType<ListSelectionInlineItemViewModel>().Single(i => i.LargeText == "green").IsSelected = true;
        var grid = fields.OfType<ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid.GridTableViewModel>().Single();
        // The grid fills after the step is shown, and Rows can still be null, hence the ?. and the
        // wait for all three rows.
        await Device.Until(() => grid.Rows?.Count == 3);
        Assert.Equal(["red", "green", "blue"], grid.Rows.Select(r => r.Cells.Single().Text));
        step.ClickDefaultUserStepButton();
        await Device.Until(() => done);

        // Exactly one end event for this workflow's identity is expected. Its body holds the typed
        // values and the derived picked ("green") and firstRow ("red").
        var ended = Assert.Single(server.State.Events, e => e.Kind == "RegisterEndWorkflowEvent" && e.WorkflowIdentity == workflow.Identity);
        Assert.Contains("Ada", ended.Body);
        Assert.Contains("42", ended.Body);
        Assert.Contains("2026", ended.Body);
        Assert.Contains("green", ended.Body);
        Assert.Contains("red", ended.Body);
    }

    [Fact]
    public async Task ResumesAPausedUserStepToTheEnd()
    {
        var workflow = new FlowWorkflow("Paused", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new TextInputItemTemplate("name", false, false, false, false, true, false, Text("Name"), null, InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges));
        workflow.AddEntryPoint(new UserEntryPoint(workflow)).Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(Text("Send"), TemplateString.Empty, new EndStep(workflow, [], Guid.Empty, Guid.Empty, null), true, false));
        workflow.PublicProperties = [new PublicPropertyTemplate("name", new VariableUsage(WorkflowVariable.VariableType.Simple, ["name"]))];
        await server.Publish(workflow);
        var client = await new Client().Start();
        Assert.True(await LoginTests.LogIn(client, server.Address, "secret"));
        var home = await HomeTests.Home(client, HomeTests.Bridge(client));
        var jobId = Guid.Empty;
        home.TransitionedToExecutionView += (_, e) => jobId = e.ExecutionId;
        // left counts how often a screen leaves, to home or back. Each Open subscribes on its new
        // screen, so left reaches 1 after the pause and 2 after the end.
        var left = 0;
        // Opens the workflow's card (a paused job is resumed from it) at its user step.
        async Task<(ExecutionViewModel, TextInputViewModel)> Open()
        {
            jobId = Guid.Empty;
            home.Menus.Single().Items.Single(i => i.Title == "Paused").Click();
            // The wait also ends on a device message, so a card that fails to open makes
            // Assert.Empty fail instead of leaving the wait hanging.
            await Device.Until(() => jobId != Guid.Empty || client.Device.Messages.Count > 0);
            Assert.Empty(client.Device.Messages);
            var screen = await Screen(client, jobId);
            screen.TransitionedToHomeView += (_, _) => left++;
            screen.TransitionedToPreviousView += (_, _) => left++;
            await Device.Until(() => screen.UserStepViewModel.IsSome());
            return (screen, screen.UserStepViewModel.Otherwise(() => null).Rows.SelectMany(r => r.Controls).OfType<TextInputViewModel>().Single());
        }

        // The first click on the card starts the job. After the pause, the second Open's click
        // must resume that same job.
        var (first, name) = await Open();
        name.Value = "Ada";
        first.PauseCommand.Execute(null);
        await Device.Until(() => left == 1);
        var (second, kept) = await Open();
        // The typed "Ada" has to survive the pause and the resume, and it must then reach the end
        // event.
        Assert.Equal("Ada", kept.Value);
        second.UserStepViewModel.Otherwise(() => null).ClickDefaultUserStepButton();
        await Device.Until(() => left == 2);

        Assert.Contains(server.State.Events, e => e.Kind == "RegisterEndWorkflowEvent" && e.WorkflowIdentity == workflow.Identity && e.Body.Contains("Ada"));
    }

    [Fact]
    public async Task ClearedDateAndTimeAreSentEmpty()
    {
        var workflow = new FlowWorkflow("Cleared", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        // Both pickers are cleared below, so no date or time should reach the server.
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new DatePickerItemTemplate("day", Text("Day"), null, true, ReloadMergeStrategy.KeepMyChanges),
            new TimePickerItemTemplate("time", Text("Time"), null, true, ReloadMergeStrategy.KeepMyChanges));
        workflow.AddEntryPoint(new UserEntryPoint(workflow)).Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(Text("Send"), TemplateString.Empty, new EndStep(workflow, [], Guid.Empty, Guid.Empty, null), true, false));
        workflow.PublicProperties = new[] { "day", "time" }
            .Select(v => new PublicPropertyTemplate(v, new VariableUsage(WorkflowVariable.VariableType.Simple, [v]))).ToList();
        await server.Publish(workflow);
        var client = await new Client().Start();
        Assert.True(await LoginTests.LogIn(client, server.Address, "secret"));
        var home = await HomeTests.Home(client, HomeTests.Bridge(client));
        var jobId = Guid.Empty;
        home.TransitionedToExecutionView += (_, e) => jobId = e.ExecutionId;
        home.Menus.Single().Items.Single(i => i.Title == "Cleared").Click();
        await Device.Until(() => jobId != Guid.Empty);

        var screen = await Screen(client, jobId);
        var done = false;
        screen.TransitionedToPreviousView += (_, _) => done = true;
        await Device.Until(() => screen.UserStepViewModel.IsSome());
        var step = screen.UserStepViewModel.Otherwise(() => null);
        var fields = step.Rows.SelectMany(r => r.Controls).ToList();
        var day = fields.OfType<DatePickerViewModel>().Single();
        var time = fields.OfType<TimerPickerViewModel>().Single();
        // Values are set first so that the clear commands really remove something.
        day.Value = new DateTime(2031, 12, 24);
        time.Value = new DateTime(2031, 12, 24, 13, 45, 0);
        day.ClearCommand.Execute(null);
        time.ClearCommand.Execute(null);
        step.ClickDefaultUserStepButton();
        await Device.Until(() => done);

        var ended = Assert.Single(server.State.Events, e => e.Kind == "RegisterEndWorkflowEvent" && e.WorkflowIdentity == workflow.Identity);
        // Neither the year nor the time of the cleared values may appear in the end event's body.
        Assert.DoesNotContain("2031", ended.Body);
        Assert.DoesNotContain("13:45", ended.Body);
    }

    [Fact]
    public async Task AScanThatPicksAListRowCompletesTheListOnce()
    {
        var workflow = new FlowWorkflow("Scan", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var colors = new AssignmentStep(workflow, new Assignment("colors", new TemplateString("{Split('red,green,blue', ',')}")));
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new ListSelectionItemTemplate("color", new VariableUsage(WorkflowVariable.VariableType.Table, ["colors"]), false, ListSelectionInlineOption.Closed,
                new ListRowTemplate(Text("{value}"), Text(""), TemplateString.Empty, TemplateString.Empty, Text("")), false, TemplateString.Empty, TemplateString.Empty, Text("Color"), false, [], false,
                ReloadMergeStrategy.KeepMyChanges),
            new TextInputItemTemplate("name", false, false, false, false, true, false, Text("Name"), null, InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges));
        workflow.AddEntryPoint(new UserEntryPoint(workflow)).Connection = new Connection(colors);
        colors.Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(Text("Send"), TemplateString.Empty, new EndStep(workflow, [], Guid.Empty, Guid.Empty, null), true, false));
        await server.Publish(workflow);
        var client = await new Client().Start();
        Assert.True(await LoginTests.LogIn(client, server.Address, "secret"));
        var home = await HomeTests.Home(client, HomeTests.Bridge(client));
        var jobId = Guid.Empty;
        home.TransitionedToExecutionView += (_, e) => jobId = e.ExecutionId;
        home.Menus.Single().Items.Single(i => i.Title == "Scan").Click();
        await Device.Until(() => jobId != Guid.Empty);
        var screen = await Screen(client, jobId);
        await Device.Until(() => screen.UserStepViewModel.IsSome());
        var step = screen.UserStepViewModel.Otherwise(() => null);
        var focused = new List<object>();
        // Every focus request the step raises after the scan is recorded.
        step.OnFocusControl += (_, e) => focused.Add(e);

        // The scan goes straight into the step's OnScanned command with the text of the "green"
        // row.
        step.OnScanned.Execute(new ScannedValue("green"));

        // The assertion follows with no wait, so the focus request must have been raised by the
        // time Execute returns. Exactly one request is expected.
        Assert.Single(focused);
    }

    /// <summary>
    /// Answers every call of T with the given function, or with the return type's default.
    /// </summary>
    public class Fake<T> : System.Reflection.DispatchProxy
    {
        /// <summary>
        /// The answer is set after creation, because DispatchProxy.Create builds the proxy itself.
        /// </summary>
        private Func<string, object[], object> answer;
        public static T Of(Func<string, object[], object> answer)
        {
            // The proxy's class derives from Fake<T>, so casting it through object to Fake<T>
            // reaches its field. A direct cast from an unconstrained T to a class is not allowed.
            var fake = Create<T, Fake<T>>();
            ((Fake<T>)(object)fake).answer = answer;
            return fake;
        }
        /// <summary>
        /// A null answer falls back to the return type's default. A value type gets a new instance,
        /// such as 0 for int or false for bool, and void and reference types get null.
        /// </summary>
        protected override object Invoke(System.Reflection.MethodInfo method, object[] args) =>
            answer(method.Name, args) ?? (method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null);
    }

    [Fact]
    public void AGridScanRunsItsPreMatchActionBeforeTheMatchIsPublished()
    {
        var selected = new List<GridRowId>();
        // Every SelectedRows call returns a fresh copy, so a read after a mutator call sees the
        // row that call added.
        var querist = Fake<IGridQuerist>.Of((name, _) => name == "SelectedRows" ? selected.ToList() : null);
        // Any mutator call adds a new selected row and runs its second argument as an Action. This
        // relies on the handler passing a callback in that position.
        var mutator = Fake<IGridMutator>.Of((_, args) => { selected.Add(new GridRowId(Guid.NewGuid())); ((Action)args[1])(); return null; });
        var events = new List<string>();
        var published = new Receiver<IMaybe<GridRowId>>();
        published.Subscribe(_ => events.Add("published"));

        // A scan of "green" is fed in. Each callback records its name, so the list shows the order
        // in which the handler invokes them.
        new GridGroupScannerHandler(querist, mutator, new NullFeedbackService(), new DictionaryGridViewModeProvider(), null)
            .HandleScanned(null, "green", () => events.Add("pre-match"), published, [], _ => events.Add("position"));

        // The pre-match action must come first, then the published match, then the position
        // callback.
        Assert.Equal(["pre-match", "published", "position"], events);
    }

    [Fact]
    public void AnIndividualizedGridWhoseLastRowIsDeletedShowsNoRows()
    {
        var refreshed = 0;
        // Only RefreshGrid calls are counted; every other callback method gets the default answer.
        var callback = Fake<IGridCallback>.Of((name, _) => name == "RefreshGrid" ? refreshed++ : null);
        // All five type parameters are object, so every converter is the identity.
        var grid = new IndividualizingGridTableView<object, object, object, object, object>(c => c, c => c, c => c, c => c, c => c,
            callback, _ => { }, _ => { }, Fake<IGridRowModifier>.Of((_, _) => null), _ => { });
        // The grid starts with a single row.
        grid.Initialize([], [new GridTableRow(new GridRowId(Guid.NewGuid()), null)], Actually.No<GridSorting>(), null, GridSelectionMode.None,
            false, false, false, "", "", "", "", false, "", "", "", false, false, SelectednessStatus.None, new GridInstanceId("grid"), default, false, Guid.Empty);

        // Updating with an empty row list removes that last row.
        grid.UpdateRows([], Actually.No<GridSorting>(), false, "");

        // Afterwards the grid must hold no row ids and must have asked for exactly one refresh.
        Assert.Equal((0, 1), (grid.GridRowIds().Count, refreshed));
    }

    [Fact]
    public async Task AReplaceWhoseUploadFailsKeepsTheOldFile()
    {
        var calls = new List<string>();
        var mutator = Fake<IFileGalleryMutator>.Of((name, _) =>
        {
            calls.Add(name);
            // AddValue returns a faulted task, so awaiting it rethrows the IOException. Every
            // other method gets null.
            return name == "AddValue" ? Task.FromException<Guid>(new IOException("upload failed")) : null;
        });
        var deleted = false;
        // The callback records whether the old file was dropped.
        var bridge = new FileGalleryFileBridge(null, mutator, new FileGalleryFile { Name = "photo", Extension = ".jpg" }, () => deleted = true, _ => { });

        // A one-byte stream stands for the new file content, and the upload's IOException must
        // come out of Replace.
        await Assert.ThrowsAsync<IOException>(() => bridge.Replace(new MemoryStream([1])));

        // Only AddValue may have been called, so nothing ran on the mutator after the upload
        // failed.
        Assert.Equal(["AddValue"], calls);
        Assert.False(deleted);
    }
}
