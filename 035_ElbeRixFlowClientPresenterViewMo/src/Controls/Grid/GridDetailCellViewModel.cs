/*
 * Base class for grid detail cells, holding a change callback that starts as Fun.Nop until the
 * owning detail view replaces it.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public abstract class GridDetailCellViewModel : ViewModel
    {
        public Action PropertyChangedAction { get; set; } = Fun.Nop;
    }
}
