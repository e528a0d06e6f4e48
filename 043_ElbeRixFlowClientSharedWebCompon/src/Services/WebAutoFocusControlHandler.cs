/*
 * Decides whether a control should get automatic focus. Only text or numeric inputs and list or
 * menu selections can get it. A control gets focus only when it is the first qualifying item among
 * the first ten controls; input fields also need the AutoFocusInputField preference.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

using Presenter.Impl.Execution.Controls.Logic;
using Presenter.Preferences;
using Engine.Runtime.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class WebAutoFocusControlHandler : IAutoFocusControlHandler
{
    private readonly IPreferences _preferences;

    public WebAutoFocusControlHandler(IPreferences preferences)
    {
        _preferences = preferences;
    }

    public bool ShouldFocusControl(IEnumerable<InteractionItem> controls, InteractionItem control)
    {
        return control switch
        {
            TextInputItem
            or NumericInputItem
                => InputFieldLogic(controls, control),
            ListSelectionItem
            or MenuSelectionItem
                => SelectionLogic(controls, control),
            _ => false
        };
    }

    private bool SelectionLogic(IEnumerable<InteractionItem> controls, InteractionItem control)
    {
        // Selections ignore the preference. For example, if the third control is the first input
        // or list presentation and equals this control, it gets focus.
        return controls.Take(10).FirstOrDefault(x => x is InputInteractionItem || x is ListPresentationItem)?.Equals(control) ?? false;
    }

    bool InputFieldLogic(IEnumerable<InteractionItem> controls, InteractionItem control)
    {
        if (!_preferences.AutoFocusInputField)
        {
            return false;
        }

        // Here 'and' binds tighter than 'or'. Checkboxes and binary options are skipped as focus
        // targets, while list presentations still count.
        return controls.Take(10).FirstOrDefault(x => x is InputInteractionItem and not (CheckBoxItem or BinaryOptionInputItem) or ListPresentationItem)?.Equals(control) ?? false;
    }
}
