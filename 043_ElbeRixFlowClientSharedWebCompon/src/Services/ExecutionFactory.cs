/*
 * Builds ExecutionViewModel instances by combining a newly requested execution presenter and the
 * current preferences with services received through the constructor. Create is asynchronous only
 * because obtaining the presenter from the view injector is. All other dependencies are passed on
 * as the same references every time, so every view model built by one factory shares the same
 * HomeTransitionState, GridCalculatedSizeState, column size lookup and strings.
 */
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using static ElbeRix.Flow.Client.Presenter.ViewModels.ExecutionViewModel;
using ElbeRix.Flow.Client.Presenter.ViewModels.Misc;
using ElbeRix.Flow.Client.Presenter.Shared.Display;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Preferences;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

public class ExecutionFactory
{
    private readonly IViewInjector _viewInjector;
    private readonly ITextMeasurerProvider _textMeasurerProvider;
    private readonly IScreenWidthProvider _screenWidthProvider;
    private readonly HomeTransitionState _homeTransitionState;
    private readonly GridCalculatedSizeState _gridSizer;
    private readonly IColumnSizeLookup _columnSizeLookup;
    private readonly IExecutionStrings _strings;

    public ExecutionFactory(IViewInjector viewInjector, ITextMeasurerProvider textMeasurerProvider, IScreenWidthProvider screenWidthProvider, HomeTransitionState homeTransitionState, GridCalculatedSizeState gridSizer, IColumnSizeLookup columnSizeLookup, IExecutionStrings strings)
    {
        _viewInjector = viewInjector;
        _textMeasurerProvider = textMeasurerProvider;
        _screenWidthProvider = screenWidthProvider;
        _homeTransitionState = homeTransitionState;
        _gridSizer = gridSizer;
        _columnSizeLookup = columnSizeLookup;
        _strings = strings;
    }

    public async ValueTask<ExecutionViewModel> Create()
    {
        // The injector is asked for a presenter on every Create call, before the preferences are
        // read.
        var element = await _viewInjector.CreateExecutionViewPresenter();
        var pref = _viewInjector.GetPreferences();
        // WedgeListenerMode is converted to ScannerWedgeListenerMode with a plain cast, so its
        // numeric value must line up with that type's members; the cast itself checks nothing.
        return new ExecutionViewModel(element, _textMeasurerProvider, _screenWidthProvider, _homeTransitionState, (ScannerWedgeListenerMode)pref.WedgeListenerMode, _gridSizer, _columnSizeLookup, _strings, pref.PerformanceMeasurementMode);
    }
}
