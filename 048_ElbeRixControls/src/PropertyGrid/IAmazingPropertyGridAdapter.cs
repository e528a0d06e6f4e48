/*
 * Contract between a property grid and its items. It exposes every item, expansion and validity
 * state, and events for value changes, validity queries and expandability changes. The On methods
 * report a change or request a validity check.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Controls.PropertyGrid
{
    public interface IAmazingPropertyGridAdapter
    {
        event EventHandler<object> PropertyChanged;
        event EventHandler<PropertyGridAdapter.IsValidValueNeededEventArgs> IsValidValueNeeded;
        event EventHandler<EventArgs> CanExpandChanged;

        IEnumerable<IPropertyGridItem> AllItems { get; }
        bool IsExpanded { get; }
        bool CanExpand { get; set; }
        bool IsAllItemsValid { get; }

        void OnPropertyChanged(IPropertyGridItem item, object value);
        PropertyGridAdapter.IsValidValueNeededEventArgs OnIsValidValueNeeded(IPropertyGridItem item, object value);
    }
}
