/*
 * Shows a static MudBlazor date picker driven by a view model, marking days as disabled, blocked,
 * asterisked or underlined, with colours taken from month overviews. Picked dates and month
 * navigation go to the view model's commands. After the first render a JS module watches the user
 * step container and calls `OnUserStepContainerResize`, which switches between one and three
 * visible months. Once the view model has a month and a selected day, the picker jumps there once;
 * `ViewModelChanged` clears that flag so a new model jumps again. `Dispose` releases the JS
 * instance, the module and the .NET reference.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using MudBlazor;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Calendar
{
    public class CalendarDatePicker : BaseControl<CalendarDatePickerViewModel>
    {
        [Inject]
        private IViewInjector ViewInjector { get; set; } = default!;
        [Inject]
        private IJSRuntime Js { get; set; } = default!;

        [Parameter]
        public bool IsExpanded { get; set; } = false;

        [Parameter]
        public string UserStepContainerReference { get; set; } = string.Empty;
        /// <summary>
        /// Tomorrow is shown until the view model gives a month and selected day in
        /// `OnAfterRenderAsync`.
        /// </summary>
        private DateTime? _currentDate = DateTime.Today.AddDays(1);
        /// <summary>
        /// Holds the first day of the displayed month; every assignment uses day 1, so only year
        /// and month matter.
        /// </summary>
        private DateTime? _visualMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

        /// <summary>
        /// Set by the reference capture while rendering, so it is filled only after a render with a
        /// view model.
        /// </summary>
        private MudDatePicker? _picker;
        /// <summary>
        /// Either 3 or 1, switched by the resize callback; it stays 3 if the resize listener is
        /// never set up.
        /// </summary>
        private int _visibleMonths = 3;
        /// <summary>
        /// Makes the jump to the view model's date happen once per view model; otherwise each
        /// re-render would move the picker again.
        /// </summary>
        private bool _calendarLoaded = false;

        private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();
        private IJSObjectReference? _instance;

        private DotNetObjectReference<CalendarDatePicker>? _currentComponentReference;

        /// <summary>
        /// Renders nothing while no view model is available.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if(TryGetViewModel(out CalendarDatePickerViewModel? model))
            {
                __builder.OpenComponent<MudDatePicker>(0);
                __builder.AddComponentParameter(1, "PickerVariant", MudBlazor.PickerVariant.Static);
                __builder.AddComponentParameter(2, "Date", _currentDate);
                __builder.AddComponentParameter(3, "ShowWeekNumbers", true);
                __builder.AddComponentParameter(4, "Margin", MudBlazor.Margin.Normal);
                __builder.AddComponentParameter(5, "DisplayMonths", _visibleMonths);
                __builder.AddComponentParameter(6, "DisableToolbar", true);
                // The lambdas below capture the `model` of this render, so day checks use the view
                // model current at render time.
                __builder.AddComponentParameter(7, "IsDateDisabledFunc", new Func<DateTime, bool>((DateTime date) => 
            {
                return IsDayDisabled(model, date);
            }
            ));
                __builder.AddComponentParameter(8, "AdditionalDateClassesFunc", new Func<DateTime, string>((DateTime date) => 
            {
                return IsDayReadonly(model, date);
            }
            ));
                __builder.AddComponentParameter(9, "AdditionalDateStylesFunc", new Func<DateTime, Tuple<string, string>>((DateTime date) => 
            {
                return GetDayColors(model, date);
            }
            ));
                __builder.AddComponentParameter(10, "Class", "calendarDatePicker");
                __builder.AddComponentParameter(11, "PickerMonth", ReturnMonth());
                __builder.AddComponentParameter(12, "PickerMonthChanged", EventCallback.Factory.Create<DateTime?>(this, OnMonthChange));
                __builder.AddComponentParameter(13, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, OnDateChange));
                __builder.AddComponentParameter(14, "Culture", System.Globalization.CultureInfo.CurrentCulture);
                __builder.AddComponentReferenceCapture(15, (__value) => {
                    _picker = (MudDatePicker)__value;
                }
                );
                __builder.CloseComponent();
            }
        }


        /// <summary>
        /// Copies both parameters before the base call; they are assigned only when present in the
        /// incoming set.
        /// </summary>
        public override Task SetParametersAsync(ParameterView parameters)
        {
            if(parameters.TryGetValue(nameof(IsExpanded), out bool newValue))
            {
                this.IsExpanded = newValue;
            }

            if(parameters.TryGetValue(nameof(UserStepContainerReference), out string? newValueString))
            {
                UserStepContainerReference = newValueString!;
            }

            return base.SetParametersAsync(parameters);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if(firstRender)
            {
                _module = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/WindowResizeListener.js");

                // Resize callbacks are wired only if the import produced a module and a container
                // reference was given.
                if (_module.TryGetValue(out IJSObjectReference value) && !string.IsNullOrEmpty(UserStepContainerReference))
                {
                    _currentComponentReference = DotNetObjectReference.Create(this);
                    
                    // The JS side receives the container reference, this component's .NET
                    // reference and the name of the method it should invoke.
                    _instance = await value.InvokeAsync<IJSObjectReference>("initialize", UserStepContainerReference, _currentComponentReference, "OnUserStepContainerResize");
                }
            }

            // Runs after every render until the picker has been moved to the view model's date.
            if (TryGetViewModel(out CalendarDatePickerViewModel? model) && !_calendarLoaded)
            {
                MonthOverview? overview = model.Month;
                // Month 3 with selected day 15 gives a current date of day 15 of month 3 and a
                // visual month of day 1 of month 3; zero month or day is skipped.
                if(overview is not null && overview.Month > 0 && model.SelectedDayOfMonth > 0)
                {
                    // Set before the awaits, so the render caused by `StateHasChanged` finds it
                    // true and does not loop.
                    _calendarLoaded = true;
                    _currentDate = new DateTime(model.Month.Year, model.Month.Month, model.SelectedDayOfMonth);

                    _visualMonth = new DateTime(model.Month.Year, model.Month.Month, 1);

                    // `_picker` was captured during the render that used this view model.
                    await _picker!.GoToDate(_currentDate.Value, true);

                    await InvokeAsync(StateHasChanged);
                }
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        protected override void ViewModelChanged(CalendarDatePickerViewModel model)
        {
            // Lets `OnAfterRenderAsync` sync the picker to the new model's month and selected day.
            _calendarLoaded = false;
        }

        [JSInvokable]
        public void OnUserStepContainerResize(int width)
        {
            if(width <= 1000 && _visibleMonths != 1)
            {
                _visibleMonths = 1;
                this.StateHasChanged();
            }
            else if(width > 1000 && _visibleMonths != 3)
            {
                _visibleMonths = 3;
                this.StateHasChanged();
            }
        }

        /// <summary>
        /// Compares only year, month and day, so re-picking the same day does nothing.
        /// `ControlFocused` runs before the command, and the visual month follows the picked date.
        /// </summary>
        private void OnDateChange(DateTime? newDate)
        {
            if(newDate is not null && (!_currentDate.HasValue || (_currentDate.Value.Year != newDate.Value.Year || _currentDate.Value.Month != newDate.Value.Month || _currentDate.Value.Day != newDate.Value.Day)))
            {
                ControlFocused();
                _currentDate = newDate;
                _visualMonth = new DateTime(newDate.Value.Year, newDate.Value.Month, 1);
                TryGetViewModel().IfSome(m => m.ChangeDateCommand.Execute(new ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Day(_currentDate.Value.Year, _currentDate.Value.Month, _currentDate.Value.Day)));
            }
        }

        /// <summary>
        /// Ignores the day part: only a different year or month updates `_visualMonth` and runs
        /// `ChangeMonthCommand`.
        /// </summary>
        private void OnMonthChange(DateTime? newDate)
        {
            if((newDate is not null && (!_visualMonth.HasValue || (_visualMonth.Value.Year != newDate.Value.Year || _visualMonth.Value.Month != newDate.Value.Month))))
            {
                ControlFocused();
                _visualMonth = new DateTime(newDate.Value.Year, newDate.Value.Month, 1);
                TryGetViewModel().IfSome(model =>
                {
                    model.ChangeMonthCommand.Execute(new ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.YearMonth(newDate.Value.Year, newDate.Value.Month));
                });
            }
        }

        private DateTime? ReturnMonth()
        {
            return _visualMonth;
        }

        /// <summary>
        /// A blocked style always disables the day. Otherwise the day is disabled outside the
        /// inclusive range `MinDay`..`MaxDay`, compared by date only. Days with no overview get
        /// only the range check.
        /// </summary>
        private bool IsDayDisabled(CalendarDatePickerViewModel model, DateTime input)
        {
            if(GetOverview(model, input).TryGetValue(out MonthOverview? overview) && overview.StyleForDay(input.Day).IsDayBlocked)
            {
                return true;
            }
            else
            {
                return input.Date < model.MinDay.ToDateTime().Date || input.Date > model.MaxDay.ToDateTime().Date;
            }
        }

        /// <summary>
        /// Returns CSS class names. A blocked day gets only "calendarBlockedDay". Asterisk plus
        /// underline gives "calendarUnderline calendarAsterisk", and underline alone gives
        /// "calendarUnderline " with a trailing space.
        /// </summary>
        private string IsDayReadonly(CalendarDatePickerViewModel model, DateTime input)
        {
            string returnValue = string.Empty;
            if (GetOverview(model, input).TryGetValue(out MonthOverview? overview))
            {
                CalendarDayStyle style = overview.StyleForDay(input.Day);
                if(style.IsDayBlocked)
                {
                    return "calendarBlockedDay";
                }
                else
                {
                    if (style.AsteriskColor.TryGetValue(out _))
                    {
                        returnValue = "calendarAsterisk";
                    }
                    if (style.UnderlineColor.TryGetValue(out _))
                    {
                        returnValue = $"calendarUnderline {returnValue}";
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns (asterisk colour, underline colour) as web colours, with an empty string for
        /// each colour not set or when no overview covers the month.
        /// </summary>
        private Tuple<string, string> GetDayColors(CalendarDatePickerViewModel model, DateTime input)
        {
            string asteriskColor = string.Empty;
            string underlineColor = string.Empty;
            if (GetOverview(model, input).TryGetValue(out MonthOverview? overview))
            {
                CalendarDayStyle style = overview.StyleForDay(input.Day);
                if (style.AsteriskColor.TryGetValue(out Presenter.Values.ColorCode code))
                {
                    asteriskColor = code.ToWebColor();
                }
                if (style.UnderlineColor.TryGetValue(out code))
                {
                    underlineColor = code.ToWebColor();
                }
            }
            return new(asteriskColor, underlineColor);
        }

        /// <summary>
        /// Checks the view model's current month first, then the first cached month with the same
        /// year and month. If neither matches, it returns none, so the day gets no style.
        /// </summary>
        private IMaybe<MonthOverview> GetOverview(CalendarDatePickerViewModel model, DateTime input)
        {
            if (model.Month is not null && (model.Month.Year == input.Year && model.Month.Month == input.Month))
            {
                return model.Month.ToSome();
            }
            else if (model.CachedMonths is not null && model.CachedMonths.FirstOrNone(x => x.Year == input.Year && x.Month == input.Month).TryGetValue(out MonthOverview? value))
            {
                return value.ToSome();
            }
            return Actually.No<MonthOverview>();
        }

        /// <summary>
        /// Tells the JS instance to dispose before releasing the module that created it, then frees
        /// the .NET reference passed to JS.
        /// </summary>
        protected override async ValueTask Dispose(CalendarDatePickerViewModel model)
        {
            if (_instance != null)
            {
                await _instance.InvokeVoidAsync("dispose");
                _instance = null;
            }
            if (_module.TryGetValue(out IJSObjectReference? mValue))
            {
                await mValue.DisposeAsync();
                _module = Actually.No<IJSObjectReference>();
            }
            if (_currentComponentReference is not null)
            {
                _currentComponentReference?.Dispose();
                _currentComponentReference = null;
            }
        }
    }
}
