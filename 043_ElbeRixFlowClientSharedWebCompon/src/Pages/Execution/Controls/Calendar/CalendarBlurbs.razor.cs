using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using MudBlazor;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Calendar;

public partial class CalendarBlurbs : BaseControl<CalendarBlurbsViewModel>
{
}
