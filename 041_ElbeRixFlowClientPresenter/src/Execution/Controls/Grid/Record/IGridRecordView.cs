/*
 * View contract for a grid record. Initialize receives the row colour and a read-only list of
 * field tuples, each holding a text, a foreground colour label and an IMaybe background colour;
 * UpdateSelectedness later changes only the selected state.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record
{
    public interface IGridRecordView
    {
        void Initialize(IMaybe<ColorCode> rowColor, IReadOnlyList<(string text, string foregroundColorLabel, IMaybe<ColorCode> backgroundColor)> fields, bool isSelectable, bool isSelected, bool isEditable);
        void UpdateSelectedness(bool isSelected);
    }
}
