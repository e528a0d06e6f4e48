/*
 * View model for one record in a grid's record view. It holds a row color, the per-field display
 * data and the selection and edit flags. The constructor enrols with the presenter and starts
 * OnInitialize, and Initialize stores all values without notification. Afterwards only selection
 * can change, through UpdateSelectedness, which raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public class GridRecordViewModel : ControlViewModel, IGridRecordView
    {
        public GridRecordViewModel(IGridRecordPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public IMaybe<ColorCode> RowColor { get; private set; }
        /// <summary>
        /// Each tuple is one field: display text, a foreground color label, and an optional
        /// background color.
        /// </summary>
        public IReadOnlyList<(string text, string foregroundColorLabel, IMaybe<ColorCode> backgroundColor)> Fields { get; private set; }

        public bool IsSelectable { get; private set; }
        /// <summary>
        /// The setter is private, so after Initialize the only way to change selection is
        /// UpdateSelectedness.
        /// </summary>
        public bool IsSelected { get; private set; }
        public bool IsEditable { get; private set; }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void Initialize(
            IMaybe<ColorCode> rowColor,
            IReadOnlyList<(string text, string foregroundColorLabel, IMaybe<ColorCode> backgroundColor)> fields,
            bool isSelectable,
            bool isSelected,
            bool isEditable)
        {
            RowColor = rowColor;
            Fields = fields;

            IsSelectable = isSelectable;
            IsSelected = isSelected;
            IsEditable = isEditable;
        }

        public void UpdateSelectedness(bool isSelected)
        {
            IsSelected = isSelected;
            RaisePropertyChanged("IsSelected");
        }
    }
}
