/*
 * Loads the walk log entries once from the injected reader when the dialog initializes. It keeps
 * them in _items and gives the markup sort key selectors and a filter predicate that reads
 * _logFilter.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;


public partial class PerformanceMeasurementDialog
{
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;


    [Inject] private IWalkLoggerReader WalkLogReader { get; set;} = null!;

    private string _logFilter = "";
    private IReadOnlyList<WalkLogContext> _items = new List<WalkLogContext>();

    protected override void OnInitialized()
    {
        // Read only at initialization, so entries logged while the dialog is open do not appear.
        _items = WalkLogReader.GetLogs();
    }

    /// <summary>
    /// Readonly fields keep the same delegate instances across renders for sorting by DateTime,
    /// Time and Info.
    /// </summary>
    private readonly Func<WalkLogContext, object?> WhenSort = WhenSortFunc;
    private readonly Func<WalkLogContext, object?> TimeSort = TimeSortFunc;
    private readonly Func<WalkLogContext, object?> LogSort = LogSortFunc;

    private static object? WhenSortFunc(WalkLogContext log) => log.DateTime;
    private static object? TimeSortFunc(WalkLogContext log) => log.Time;
    private static object? LogSortFunc(WalkLogContext log) => log.Info;

    private bool FilterFunc(WalkLogContext element)
    {
        // A blank or whitespace-only filter keeps every entry.
        if (string.IsNullOrWhiteSpace(_logFilter))
        {
            return true;
        }

        // A numeric filter is also a strict lower bound on Time: filter "500" keeps entries with
        // Time 501 or more, plus any whose Info contains "500".
        if (Int64.TryParse(_logFilter, out long timeMin))
        {
            if (element.Time > timeMin)
            {
                return true;
            }
        }

        if (element.Info.Contains(_logFilter, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        return false;
    }
}
