/*
 * Base for execution-page controls bound to a view model of type T. When the ViewModel parameter
 * arrives, BindViewModel moves the base subscriptions (PropertyChanged and OnGotFocus) and the
 * subclass subscriptions from the old model to the new one. PropertyChanged re-renders the
 * component. A focus request calls TakeFocus once the component has rendered. DisposeAsync removes
 * the subscriptions and then runs the subclass Dispose hook.
 */
using System.ComponentModel;
using Microsoft.AspNetCore.Components;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public partial class BaseControl<T> : ComponentBase, IAsyncDisposable where T : ControlViewModel
{
    #region Parameter

    [Parameter]
    [EditorRequired]
    public ControlViewModel ViewModel { get; set; } = null!;

    #endregion
    
    #region Protected Properties

    [Inject] private FocusManager FocusManager { get; set; } = null!;

    protected bool IsRendered { get; private set; }

    #endregion

    #region Base Component Implementation

    /// <summary>
    /// Focus needs the rendered element, so a focus request made before the first render is handled
    /// here, right after IsRendered is set.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            IsRendered = true;
            
            if (ViewModel is { FocusRequested: true })
            {
                await TakeFocus();
            }          
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    public override Task SetParametersAsync(ParameterView parameters)
    {
        // Binding runs before base.SetParametersAsync assigns the property, so ViewModel still
        // holds the previous model for the equality check and the unsubscribe.
        if (parameters.TryGetValue<ControlViewModel>(nameof(ViewModel), out var value))
        {
            BindViewModel(value);
        }

        return base.SetParametersAsync(parameters);
    }
    
    private void BindViewModel(ControlViewModel model)
    {
        // When a parent re-render passes an equal model again, the existing subscriptions are kept
        // instead of attaching every handler a second time.
        if (ViewModel != null && model.Equals(ViewModel))
        {
            return;
        }
        
        if(ViewModel != null)
        {
            UnregisterInternalEvents(ViewModel);
            // The model must be a T, because a ControlViewModel of another type makes this cast
            // throw.
            UnregisterEvents((T) ViewModel);
        }
        ViewModel = model;
        if(ViewModel != null)
        {
            // Subclass hooks run only after ViewModel is assigned: ViewModelChanged first, then
            // the event registration.
            ViewModelChanged((T) ViewModel);
        }
        if(ViewModel != null)
        {
            RegisterInternalEvents(ViewModel);
            RegisterEvents((T) ViewModel);
        }
    }
    
    private void UnregisterInternalEvents(ControlViewModel model)
    {
        model.PropertyChanged -= OnPropertyChanged;
        model.OnGotFocus -= OnTakeFocus;
    }
    
    protected virtual void UnregisterEvents(T model)
    {
    }
    
    private void RegisterInternalEvents(ControlViewModel model)
    {
        model.PropertyChanged += OnPropertyChanged;
        model.OnGotFocus += OnTakeFocus;
    }
    
    protected virtual void RegisterEvents(T model)
    {
    }
    
    protected virtual void ViewModelChanged(T model)
    {
    }
    
    #endregion
    
    #region Protected Methods

    protected void ControlFocused()
    {
        if (TryGetViewModel(out var viewModel))
        {
            var controlViewModel = (ControlViewModel) viewModel;
            controlViewModel?.ControlFocusedCommand.Execute(null);
        }
    }

    /// <summary>
    /// InvokeAsync runs StateHasChanged on the component's dispatcher, whichever thread raises
    /// PropertyChanged.
    /// </summary>
    protected virtual async void OnPropertyChanged(object? _, PropertyChangedEventArgs e)
    {
        await InvokeAsync(StateHasChanged);
    }

    private void OnTakeFocus(object? _, object __)
    {
        // Before the first render there is no element to focus, and OnAfterRenderAsync picks up
        // FocusRequested instead.
        if (IsRendered && TryGetViewModel().IsSome())
        {
            TakeFocus();
        }
    }

    /// <summary>
    /// ControlId as a string is the DOM element id that FocusManager targets; with no model, both
    /// helpers return a completed task.
    /// </summary>
    protected ValueTask ScrollToControlAsync() =>
       ViewModel == null ? ValueTask.CompletedTask : FocusManager.ScrollToElement(ViewModel.ControlId.ToString());

    protected ValueTask FocusControlAsync() =>
       ViewModel == null ? ValueTask.CompletedTask : FocusManager.FocusElement(ViewModel.ControlId.ToString());
    
    /// <summary>
    /// The default does nothing, so only subclasses that override it react to focus requests.
    /// </summary>
    protected virtual ValueTask TakeFocus() => new();
    
    #endregion
    
    #region IAsyncDisposable Implementation

    public ValueTask DisposeAsync()
    {
        // If nothing was bound, there are no handlers to remove and no subclass cleanup runs.
        if (!TryGetViewModel(out var model))
        {
            return ValueTask.CompletedTask;
        }
        UnregisterInternalEvents(model);
        UnregisterEvents(model);
        return Dispose(model);
    }

    protected virtual ValueTask Dispose(T model)
    {
        return ValueTask.CompletedTask;
    }
    
    #endregion
}
