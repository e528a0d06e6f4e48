/*
 * View contract for the header selection cell, initialized with a visibility flag and a
 * SelectednessStatus rather than a plain bool.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized
{
    public interface IGridIndividualHeaderSelectionCellView
    {
        void Initialize(bool visible, SelectednessStatus selectedness);
    }
}
