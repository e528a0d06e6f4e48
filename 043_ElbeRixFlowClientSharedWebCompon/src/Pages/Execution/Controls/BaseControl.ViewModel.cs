using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

/// <summary>
/// The control's view model as the model type the control draws; none while no model of that type
/// is handed in.
/// </summary>
public partial class BaseControl<T>
{
    protected bool TryGetViewModel(out T model)
    {
        model = ViewModel as T;
        return model != null;
    }

    protected IMaybe<T> TryGetViewModel() => TryGetViewModel(out var model) ? model.ToSome() : Actually.No<T>();

    protected T GetViewModel() => (T)ViewModel;
}
