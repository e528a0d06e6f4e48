/*
 * Holds the display values of one field in a grid record and passes them to its view once, on
 * Initialize. Selection changes coming from the owning record view are posted to the view through
 * OnUpdateSelectedness. User actions on the cell, changing the selected state or opening the row,
 * run the callbacks given by the owner, wrapped as commands, so this presenter keeps no selection
 * state of its own after construction.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.IndividualizedRecord
{
    public class GridIndividualRecordCellPresenter : ControlPresenter<IGridIndividualRecordView>, IGridIndividualRecordCellPresenter
    {
        private readonly string _columnTitle;
        private readonly string _value;
        private readonly IMaybe<ColorCode> _cellColor;
        private readonly IMaybe<ColorCode> _rowColor;
        private readonly bool _isSelectable;
        private readonly bool _isSelected;
        private readonly bool _isEditable;
        private readonly bool _showButton;

        public GridIndividualRecordCellPresenter(string columnTitle, 
            string value,
            IMaybe<ColorCode> cellColor, 
            IMaybe<ColorCode> rowColor, 
            bool isSelectable, 
            bool showButton, 
            bool isSelected,
            bool isEditable, 
            Action<bool> changeSelectedState,
            Action openRow)
        {
            _columnTitle = columnTitle;
            _value = value;
            _cellColor = cellColor;
            _rowColor = rowColor;
            _isSelectable = isSelectable;
            _isSelected = isSelected;
            _isEditable = isEditable;
            _showButton = showButton;
            // Only this command reaches the view, posting the new selectedness; the other two
            // commands just run the owner's callbacks.
            OnUpdateSelectedness = new ActionStartableCommand<bool>(UpdateSelectedness);
            OnChangeSelectedState = new ActionStartableCommand<bool>(changeSelectedState);
            OnOpenRow = new ActionStartableCommand(openRow);
        }

        public IStartableCommand<bool> OnChangeSelectedState { get; }
        public IStartableCommand OnOpenRow { get; }
        public IStartableCommand<bool> OnUpdateSelectedness { get; }

        /// <summary>
        /// The view receives values fixed at construction; later selectedness changes arrive only
        /// through UpdateSelectedness.
        /// </summary>
        public override void Initialize(IGridIndividualRecordView view) => 
            view.Initialize(_columnTitle, _value, _cellColor, _rowColor, _isSelectable, _showButton, _isSelected, _isEditable);

        private void UpdateSelectedness(bool selected) => View.Post(v => v.UpdateSelectedness(selected));
    }
}
