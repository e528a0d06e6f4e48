/*
 * Renders a MudTextField for one grid text cell and binds its value two-way to Model.TextValue. In
 * Rich mode it shows two lines and, after a render, calls ResizerService.Init with ControlId,
 * keeping the returned JavaScript object. When ControlId changes, the object for the old id is
 * disposed and the flag is reset, so the next render initialises again for the new id.
 * DisposeAsync releases whatever object is still held.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Grid;

public class AutoSizeTextField : ComponentBase, IAsyncDisposable
{
    [Parameter, EditorRequired]
    public string ControlId { get; set; } = null!;

    [Parameter, EditorRequired]
    public GridTextCellViewModel Model { get; set; } = null!;

    [Parameter, EditorRequired]
    public ColumnTextMode TextMode { get; set; }

    [Parameter, EditorRequired]
    public Action<KeyboardEventArgs> OnKeyUpEvent { get; set; } = null!;

    /// <summary>
    /// True once the resizer has been initialised for the current ControlId. SetControlId resets it
    /// so that OnAfterRenderAsync runs Init again.
    /// </summary>
    private bool _rendered;

    [Inject]
    private TextAreaResizerService ResizerService { get; set; } = null!;

    /// <summary>
    /// Holds the object returned by ResizerService.Init, or nothing when no resizer is active.
    /// </summary>
    private IMaybe<IJSObjectReference> _instance = Actually.No<IJSObjectReference>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Lines", TextMode == ColumnTextMode.Rich ? 2 : 1);
        builder.AddComponentParameter(2, "Variant", Variant.Text);
        builder.AddComponentParameter(3, "Margin", Margin.Dense);
        builder.AddComponentParameter(4, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyUpEvent));
        // Puts ControlId on the rendered input as its id, the same value that ResizerService.Init
        // receives.
        builder.AddComponentParameter(5, "UserAttributes", _userAttr);
        builder.AddComponentParameter(6, "Class", "custom-autosize");
        builder.AddComponentParameter(7, "Value", Model.TextValue);
        // Edits are written straight into the view model, not into a local copy.
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => Model.TextValue = value)));
        builder.CloseComponent();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Init runs after a render so the element carrying the id is already in the DOM. It runs
        // once per ControlId, and non-Rich cells never initialise.
        if (!_rendered && TextMode == ColumnTextMode.Rich)
        {
            _rendered = true;
            _instance = await ResizerService.Init(ControlId);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Parameters are read by name and assigned by hand; names not listed here are ignored. The
    /// base call with an empty view keeps these values from being reassigned but still runs the
    /// normal lifecycle and render.
    /// </summary>
    public override async Task SetParametersAsync(ParameterView parameters)
    {
        if (parameters.TryGetValue("TextMode", out ColumnTextMode textMode))
            TextMode = textMode;

        if (parameters.TryGetValue("OnKeyUpEvent", out Action<KeyboardEventArgs> keyUp))
            OnKeyUpEvent = keyUp;

        if (parameters.TryGetValue("Model", out GridTextCellViewModel model))
            Model = model;

        if (parameters.TryGetValue("ControlId", out string controlId))
            await SetControlId(controlId);

        await base.SetParametersAsync(ParameterView.Empty);
    }

    /// <summary>
    /// Example: going from "a" to "b" disposes the object for "a", stores "b" and clears _rendered,
    /// so the next Rich render initialises for "b". Passing the same id again does nothing.
    /// </summary>
    private async Task SetControlId(string controlId)
    {
        if (controlId.Equals(ControlId))
            return;

        if (!string.IsNullOrEmpty(ControlId))
        {
            await DisposeObserver();
            ControlId = controlId;
            _rendered = false;
        }
        else
        {
            ControlId = controlId;
            _rendered = false;
        }
    }

    /// <summary>
    /// Calls the script's dispose before releasing the reference, then clears the field, so a
    /// second call finds nothing and does nothing.
    /// </summary>
    private async Task DisposeObserver()
    {
        if(_instance.TryGetValue(out var instance))
        {
            await instance.InvokeVoidAsync("dispose");
            await instance.DisposeAsync();
            _instance = Actually.No<IJSObjectReference>();
        }
    }

    /// <summary>
    /// A new dictionary is built on every access, so each render picks up the current ControlId.
    /// </summary>
    private Dictionary<string,object> _userAttr => new Dictionary<string, object>{
        { "rows", "1" },
        { "id", ControlId }
    };

    public async ValueTask DisposeAsync()
    {
        await DisposeObserver();
    }
}
