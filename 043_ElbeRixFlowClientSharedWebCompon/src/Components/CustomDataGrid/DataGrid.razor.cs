/*
 * Declares the enums that configure the custom data grid: page navigation targets, filter mode,
 * resize, sort direction and sort mode, aggregate type, and edit mode and trigger. Every type here
 * is a plain enum and no member holds logic.
 */
#pragma warning disable BL0005
namespace ElbeRix.Flow.Client.SharedWebComponents.Components.CustomDataGrid
{
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor.Interfaces;
using MudBlazor.Services;
using MudBlazor.Utilities;
using System.ComponentModel;

    public enum Page
    {
        First = 0,
        Previous = 1,
        Next = 2,
        Last = 3,
    }

    public enum DataGridFilterMode
    {
        Simple = 0,
        ColumnFilterMenu = 1,
        ColumnFilterRow = 2
    }

    public enum ResizeMode
    {
        /// <summary>
        /// Each member carries a lowercase Description string next to its name. Code that reads the
        /// attribute gets that string, while the enum name itself stays Pascal case.
        /// </summary>
        [Description("none")]
        None,
        [Description("column")]
        Column,
        [Description("container")]
        Container
    }

    public enum SortDirection
    {
        [Description("none")]
        None,
        [Description("ascending")]
        Ascending,
        [Description("descending")]
        Descending
    }

    public enum SortMode
    {
        [Description("none")]
        None,
        [Description("single")]
        Single,
        [Description("multiple")]
        Multiple
    }

    public enum AggregateType
    {
        /// <summary>
        /// The explicit values follow the alphabetical order of the names, so a stored or sent
        /// number maps back to the same member only while these numbers stay fixed.
        /// </summary>
        Avg = 0,
        Count = 1,
        Custom = 2,
        Max = 3,
        Min = 4,
        Sum = 5
    }

    // Defines the edit mode for grid cell edits.
    public enum DataGridEditMode
    {
        Cell,
        Form
    }

    // Defines the trigger type that enables editing of the grid.
    public enum DataGridEditTrigger
    {
        OnRowClick,
        Manual
    }
}
#pragma warning restore BL0005
