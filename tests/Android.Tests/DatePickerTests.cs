/*
 * Publishes a one-step workflow whose calendar control starts on a given day and opens it in the
 * app. It then checks that the date picker shows that day, month and year.
 */
using Android.OS;
using Android.Widget;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Text;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

using Ids = ElbeRix.Flow.Client.Android.NG.Resource.Id;

namespace Android.Tests;

public class DatePickerTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    private static LocalizedTemplateString Text(string text) => LocalizedTemplateString.FromString("en", text);

    [Fact]
    public async Task ACalendarsDayPickerShowsTheSelectedDaysMonth()
    {
        // Two months on and a day later: another month, and another day of the month, than today's.
        var day = DateTime.Today.AddMonths(2).AddDays(1);
        var workflow = new FlowWorkflow("Planner", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        // The day goes in as a yyyy-MM-dd template string.
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new CalendarItemTemplate(TemplateString.Empty, TemplateString.Empty, TemplateString.Empty, TemplateString.Empty, TemplateString.Empty,
                new TemplateString(day.ToString("yyyy-MM-dd")), TemplateString.Empty, Text(""), Text(""), [], "tasks", Text("Tasks"), null,
                [], [], [], [], [], false, false, false, false, false, TemplateString.Empty, ReloadMergeStrategy.KeepMyChanges, null));
        start.Connection = new Connection(ask);
        // Send leads straight to an end step, and the test never presses it.
        ask.Connections.Add(new UserStepConnection(Text("Send"), TemplateString.Empty, new EndStep(workflow, [], Guid.Empty, Guid.Empty, null), true, false));
        await server.Publish(workflow);
        var execution = HomeTests.Open(LoginTests.LogIn(server.Address), "Planner");
        // Null until the execution screen has built the picker, which the wait below allows for.
        DatePicker Picker() => App.Tree(execution.ContentView).OfType<DatePicker>().FirstOrDefault(v => v.Id == Ids.calendarDatePickerValue);
        App.Until(() => Picker()?.DayOfMonth == day.Day);
        // Android's DatePicker counts months from 0. If today is January 31, day is April 1, so
        // the picker shows day 1, the same year and month 3.
        Assert.Equal((day.Year, day.Month - 1), Looper.Run(() => (Picker().Year, Picker().Month)));
        Assert.Empty(App.Crashes);
    }
}
