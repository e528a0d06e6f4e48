/*
 * View contract for a record cell: Initialize sets title, value, IMaybe colours and four flags in
 * one call, and UpdateSelectedness later changes only the selected state.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.IndividualizedRecord
{
    public interface IGridIndividualRecordView
    {
        void Initialize(string columnTitle, string value, IMaybe<ColorCode> cellColor, IMaybe<ColorCode> rowColor, bool isSelectable, bool showButton, bool isSelected, bool isEditable);
        void UpdateSelectedness(bool isSelected);
            
    }
}
