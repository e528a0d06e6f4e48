/*
 * Builds a one-screen workflow, publishes it to the class's server fixture, logs in, fills every
 * control on the execution screen and checks the server's end event for the values entered. Form
 * connects the entry point, the colors assignment, the user step, the picked assignment and the
 * end step in that order. Open finds the workflow's clickable row once home's overlay is gone,
 * then waits for an execution screen. Every UI change runs inside Looper.Run, and App.Until polls
 * for each screen before the next step touches it.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Android.NG.Execution;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

using Ids = ElbeRix.Flow.Client.Android.NG.Resource.Id;

namespace Android.Tests;

/// <summary>
/// Shares one server fixture per class, so workflows published by earlier tests in the class stay
/// on it.
/// </summary>
public class HomeTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    private static LocalizedTemplateString Text(string text) => LocalizedTemplateString.FromString("en", text);

    /// <summary>A one-screen workflow: a name, an amount, a day, a colour from a list and a signature, then Send ends it.</summary>
    public static FlowWorkflow Form(string title)
    {
        // One online-only lane, and no step here sets its Lane.
        var workflow = new FlowWorkflow(title, false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        // The list control reads its rows from the table variable colors, so this assignment has
        // to run before the user step. Split turns the literal into three rows, and the test waits
        // for and picks the second, green.
        var colors = new AssignmentStep(workflow, new Assignment("colors", new TemplateString("{Split('red,green,blue', ',')}")));
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new TextInputItemTemplate("name", false, false, false, false, true, false, Text("Name"), null, InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges),
            new NumericInputItemTemplate("amount", Text("Amount"), null, false, ReloadMergeStrategy.KeepMyChanges),
            new DatePickerItemTemplate("day", Text("Day"), null, false, ReloadMergeStrategy.KeepMyChanges),
            new ListSelectionItemTemplate("color", new VariableUsage(WorkflowVariable.VariableType.Table, ["colors"]), false, ListSelectionInlineOption.Open,
                new ListRowTemplate(Text("{value}"), Text(""), TemplateString.Empty, TemplateString.Empty, Text("")), false, TemplateString.Empty, TemplateString.Empty, Text("Color"), false, [], false,
                ReloadMergeStrategy.KeepMyChanges),
            new SignatureItemTemplate("signed", Text("Sign"), ReloadMergeStrategy.KeepMyChanges));
        // Copies the chosen row's value into picked, because the public properties list picked and
        // not color.
        var picked = new AssignmentStep(workflow, [new Assignment("picked", new TemplateString("{color.value}"))], []);
        var end = new EndStep(workflow, [], Guid.Empty, Guid.Empty, null);
        // Each name becomes a simple-variable public property; the final assertion looks for their
        // values in the end event's body.
        workflow.PublicProperties = new[] { "name", "amount", "day", "picked", "signed" }
            .Select(v => new PublicPropertyTemplate(v, new VariableUsage(WorkflowVariable.VariableType.Simple, [v]))).ToList();
        // The chain runs entry, colors, ask, then Send to picked and end; the Send button is the
        // only way out of the user step.
        start.Connection = new Connection(colors);
        colors.Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(Text("Send"), TemplateString.Empty, picked, true, false));
        picked.Connection = new Connection(end);
        return workflow;
    }

    /// <summary>
    /// Clicks the workflow's row on the home screen once, when home's load mask is gone (on a device the mask
    /// takes the taps while home loads); its execution screen opens (and closes at once if the execution is queued).
    /// </summary>
    public static Activity Open(Activity home, string title)
    {
        // The condition needs both the row text and a closed overlay, because a click made while
        // the overlay shows would be lost and the wait after it would time out.
        App.Until(() => App.Text(home, title) != null && !((BaseActivity)home).ProgressOverlay.IsShowing);
        Looper.Run(() =>
        {
            // The found view is the row's text, which may have no click listener of its own, so
            // the loop climbs the parents to the first view that has one.
            View row = App.Text(home, title);
            while (row != null && !row.HasOnClickListeners) row = row.Parent as View;
            row.PerformClick();
        });
        // A finished execution activity also counts, because a queued execution closes its screen
        // before the poll can see it on top.
        App.Until(() => Platform.Top is ExecutionActivity || Platform.Finished.Any(a => a is ExecutionActivity));
        // When the execution was queued, this can be home again rather than the execution screen.
        return Platform.Top;
    }

    [Fact]
    public async Task HomeStartsTheWorkflowWhoseControlsAreFilledToTheEnd()
    {
        var form = Form("Form");
        await server.Publish(form);
        var home = LoginTests.LogIn(server.Address);
        var execution = Open(home, "Form");
        // Walks the execution's whole view tree and returns the first view with the id that is
        // also a T; it gives null until that view is built.
        T Find<T>(int id) where T : View => App.Tree(execution.ContentView).Select(v => v.Id == id ? v : null).OfType<T>().FirstOrDefault();
        // Waits for the last control and for the green row, since the list has rows only once the
        // colors table has reached it.
        App.Until(() => Find<View>(Ids.signatureCard) != null && App.Text(execution, "green") != null);
        Looper.Run(() =>
        {
            // All edits and both clicks run in one looper pass, so no screen change comes between
            // them.
            Find<EditText>(Ids.textInputField).Text = "Ada";
            Find<EditText>(Ids.numericInputField).Text = "42";
            Find<DatePicker>(Ids.datePickerValue).UpdateDate(2026, 11, 24);
            // Green's row is reached through its text's parent, whose inline card takes the click
            // that selects it.
            App.Text(execution, "green").Parent.FindViewById(Ids.listSelectionInlineCard).PerformClick();
            // This click opens the fullscreen signature pad as the new top activity.
            Find<View>(Ids.signatureCard).PerformClick();
        });
        App.Until(() => Platform.Top is SignatureFullscreenActivity);
        var pad = Platform.Top;
        Looper.Run(() =>
        {
            var view = pad.FindViewById<View>(Ids.signaturePad);
            // Down, move and up along the diagonal from 1 to 40 draw one stroke, so the pad has
            // something to save.
            foreach (var (action, x) in new[] { (MotionEventActions.Down, 1f), (MotionEventActions.Move, 20f), (MotionEventActions.Up, 40f) })
                view.OnTouchEvent(new MotionEvent(action, x, x));
            pad.FindViewById<View>(Ids.signatureSaveButton).PerformClick();
        });
        // Saving closes the pad, and Send is clicked only once the execution screen is back on
        // top.
        App.Until(() => Platform.Top == execution);
        Looper.Run(() => App.Text(execution, "Send").PerformClick());
        // The identity check matches only this workflow's end event, not those of other workflows
        // on the shared server.
        App.Until(() => server.State.Events.Any(e => e.Kind == "RegisterEndWorkflowEvent" && e.WorkflowIdentity == form.Identity));
        var ended = server.State.Events.Last(e => e.Kind == "RegisterEndWorkflowEvent" && e.WorkflowIdentity == form.Identity).Body;
        // The body is searched as plain text for the name, the amount, the year of the chosen day
        // and the colour.
        Assert.All(new[] { "Ada", "42", "2026", "green" }, v => Assert.Contains(v, ended));
        // Any exception thrown on the main looper fails the test here.
        Assert.Empty(App.Crashes);
    }
}
