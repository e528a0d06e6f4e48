/*
 * Renders a prompt and a searchable menu bound to a MenuSelectionViewModel, and keeps a local copy
 * of the chosen item in _selectedValue. When a new view model arrives, ViewModelChanged sets that
 * copy from the model's selected index and marks the model as changed. The next OnAfterRenderAsync
 * then scrolls to and focuses the control if the model asks for focus. A pick goes back through
 * MenuValueChanged into the model's SelectIndex command, and Enter runs the model's
 * CompleteCommand.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using MudBlazor;
using ElbeRix.Flow.Client.SharedWebComponents.Components.CustomMenuSelection;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class MenuSelectionControl : BaseControl<MenuSelectionViewModel>
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (TryGetViewModel(out var model))
        {
            builder.OpenComponent<ControlPrompt>(0);
            builder.AddComponentParameter(1, "Prompt", model.Prompt);
            builder.CloseComponent();

            builder.OpenComponent<MenuSelection<MenuSelectionItemElement>>(2);
            builder.AddComponentParameter(3, "id", model.ControlId.ToString());
            builder.AddComponentParameter(4, "Value", _selectedValue);
            // The search callback captures the model from this render, so filtering uses the
            // Values of the view model that was present when the tree was built.
            builder.AddComponentParameter(5, "SearchFunc",
                new Func<string, bool, Task<IEnumerable<MenuSelectionItemElement>>>(
                    (value, firstSearch) => Filter(model, value, firstSearch)));
            builder.AddComponentParameter(6, "Variant", Variant.Outlined);
            // Blank or null item text is shown as a zero-width space, so such items get a
            // non-empty but invisible string rather than an empty one.
            builder.AddComponentParameter(7, "ToStringFunc", new Func<MenuSelectionItemElement, string>(e =>
            {
                if (string.IsNullOrWhiteSpace(e?.Text))
                    return "\u200B";
                return e.Text;
            }));
            builder.AddComponentParameter(8, "ValueChanged",
                EventCallback.Factory.Create<MenuSelectionItemElement>(this, element => MenuValueChanged(model, element)));
            builder.AddComponentParameter(9, "MaxItems", null);
            builder.AddComponentParameter(10, "Dense", true);
            builder.AddComponentParameter(11, "Margin", Margin.Dense);
            builder.AddComponentParameter(12, "SelectValueOnTab", true);
            builder.AddComponentParameter(13, "OnInputFocused", EventCallback.Factory.Create(this, ControlFocused));
            builder.AddComponentParameter(14, "OnEnterKeyClicked", EventCallback.Factory.Create(this, OnEnterClicked));
            builder.CloseComponent();
        }
    }

    private void OnEnterClicked()
    {
        TryGetViewModel().IfSome(m => m.CompleteCommand.Execute(null));
    }

    private Task<IEnumerable<MenuSelectionItemElement>> Filter(MenuSelectionViewModel model, string value,
        bool firstSearch)
    {
        // An empty query or the first search returns the whole list. Otherwise an item is kept
        // when its Text contains the query under invariant culture, ignoring case, so "ab" keeps
        // "Cable" and "ABC". Items whose Text is null are dropped.
        if (string.IsNullOrEmpty(value) || firstSearch)
            return Task.FromResult((IEnumerable<MenuSelectionItemElement>)model.Values);
        return
            Task.FromResult(model.Values.Where(e =>
                e.Text?.Contains(value, StringComparison.InvariantCultureIgnoreCase) ??
                                     false));
    }

    private void MenuValueChanged(MenuSelectionViewModel model, MenuSelectionItemElement element)
    {
        // The local value is stored before the command runs, so the next render passes the new
        // item as Value.
        _selectedValue = element;
        model.SelectIndex.Execute(element.Index);
    }

    private bool _modelChanged = false;
    private MenuSelectionItemElement? _selectedValue = null;

    protected override void ViewModelChanged(MenuSelectionViewModel model)
    {
        _modelChanged = true;
        // SelectedIndex indexes Values directly, so index 2 gives the third item; without a valid
        // selection the menu shows no value.
        _selectedValue = model.HasValidSelection ? model.Values[model.SelectedIndex] : null;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (_modelChanged && TryGetViewModel(out var m) && m.ShouldTakeFocus)
        {
            _modelChanged = false;
            await TakeFocus();
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    protected override async ValueTask TakeFocus()
    {
        await ScrollToControlAsync();
        await FocusControlAsync();
    }
}
