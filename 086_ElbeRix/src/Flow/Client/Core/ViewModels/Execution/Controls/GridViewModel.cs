/*
 * Fits a grid step control onto the shared column-list base, adding commands to add and remove
 * rows, rules for which cells and columns can be edited, and the record-set output. The base
 * creates rows through CreateRow, and each Row keeps its parent so that its cell checks go back to
 * the grid. Output reads cell values from the model by row id, wraps each one as a StringTrinket,
 * and adds a RowState header when change tracking is on.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Cirrious.MvvmCross.ViewModels;
    using ElbeRix.Connector.Contracts;
    using ElbeRix.Connector.Data;
    using ElbeRix.Flow.Client.Core.ViewModels.Helpers;

    using ModelGrid = Common.Step.Controls.Grid;

    public class GridViewModel :
        ColumnListViewModelBase<GridViewModel.Row, 
            Common.Step.Controls.Grid.GridRow>
    {
        private IMvxCommand addRowCommand;

        private IMvxCommand removeRowCommand;

        /// <summary>
        /// Called by the base to build each row view model for the given id.
        /// </summary>
        protected override Row CreateRow(Guid rowId)
        {
            return new Row(this, rowId);
        }

        public bool AllowAdd
        {
            get { return this.Model.AllowAddRows; }
        }

        public bool AllowDelete
        {
            get { return this.Model.AllowDeleteRows; }
        }

        public bool UseChangeTracking
        {
            get { return this.Model.UseChangeTracking; }
        }

        public string Prompt
        {
            get { return this.Model.Prompt; }
        }

        public GridViewModel(ModelGrid model)
            : base(model)
        {
        }

        public override KeyValuePair<string, Trinket> Output
        {
            get
            {
                // Headers follow the order of the column definitions. This list is changed below,
                // so ToList is needed.
                var headers =
                    this.Model.ColumnDefinitions.Select(c => c.Name).ToList();

                // Every value is wrapped as a StringTrinket whatever the column type. The query is
                // lazy and runs at ToList when the provider is built.
                IEnumerable<Dictionary<string, Trinket>> rowDictionaries =
                    this.Model.RowsGuids.Select(rowId =>
                            this.Model.GetRowDictionary(rowId).ToDictionary(
                                p => p.Key, p => (Trinket) new StringTrinket(p.Value)));

                // Added after the column names, so RowState is always the last header.
                if (this.UseChangeTracking)
                {
                    headers.Add("RowState");
                }

                RecordSetContract contract = new RecordSetContract(headers);
                var provider = new RecordSetTrinket.SerializableRecordSetTrinketProvider(rowDictionaries.ToList(), headers);
                var recordset = new RecordSetTrinket(contract, provider);
                return new KeyValuePair<string, Trinket>(this.Model.Target, recordset);
            }
        }

        public IMvxCommand AddRowCommand
        {
            get
            {
                // Can-execute is always true here; AllowAdd is not checked by this command.
                return this.addRowCommand ??
                       (this.addRowCommand =
                       new AsyncCommand(
                           async () => await this.AddRow(),
                           () => true));
            }
        }

        public IMvxCommand RemoveRowCommand
        {
            get
            {
                return this.removeRowCommand ??
                       (this.removeRowCommand =
                       new AsyncCommand(
                           async () =>
                               {
                                   // SelectedRows is a live query over Rows, so it is copied to a
                                   // list before rows are removed.
                                   this.RemoveRows(this.SelectedRows.ToList(), false);
                               },
                           () => true));
            }
        }

        /// <summary>
        /// An unknown row id gives false. A text column marked editable for new rows allows editing
        /// only on rows in Added state; otherwise its IsEditable flag decides. Value-list and
        /// checkbox columns are editable unless they are limited to new rows and the row is not
        /// Added. For example, a checkbox column limited to new rows on an unchanged row falls
        /// through to false, and any other column type also gives false.
        /// </summary>
        public override bool IsCellEditable(Guid rowId, int colIndex)
        {
            var row =
                this.Rows.FirstOrDefault(r => r.RowId == rowId);

            if (row == null)
            {
                return false;
            }

            // colIndex indexes ColumnDefinitions directly, so it must be within the defined
            // columns.
            var definition = this.model.ColumnDefinitions[colIndex];
            if (definition is Common.Step.Controls.Columns.TextColumnDefinition)
            {
                var textDef = definition as Common.Step.Controls.Columns.TextColumnDefinition;
                if (textDef.IsEditableForNewRows)
                {
                    return row.RowState == Common.Step.Controls.ColumnListBase.RowState.Added;
                }
                return textDef.IsEditable;
            }
            if (definition is Common.Step.Controls.Columns.ValueListColumnDefinition)
            {
                var valDef = definition as Common.Step.Controls.Columns.ValueListColumnDefinition;
                if (!valDef.IsEditableForNewRows || row.RowState == Common.Step.Controls.ColumnListBase.RowState.Added)
                {
                    return true;
                }
            }

            if (definition is Common.Step.Controls.Columns.CheckboxColumnDefinition)
            {
                var valDef = definition as Common.Step.Controls.Columns.CheckboxColumnDefinition;
                if (!valDef.IsEditableForNewRows || row.RowState == Common.Step.Controls.ColumnListBase.RowState.Added)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For a text column this gives true only when both IsEditableForNewRows and IsEditable are
        /// false. A computed column gives true, and every other type gives false.
        /// </summary>
        public override bool IsColumnEditable(int colIndex)
        {
            var definition = this.model.ColumnDefinitions[colIndex];
            if (definition is Common.Step.Controls.Columns.TextColumnDefinition)
            {
                var textDef = definition as Common.Step.Controls.Columns.TextColumnDefinition;
                return !textDef.IsEditableForNewRows && !textDef.IsEditable; 
            }

            if (definition is Common.Step.Controls.Columns.ComputedColumnDefinition)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes each row from the model by its id, then notifies IsComplete once all are
        /// removed.
        /// </summary>
        public void RemoveModelRows(IEnumerable<Row> rows)
        {
            foreach (var row in rows)
            {
                this.Model.RemoveRow(row.RowId);
            }

            this.RaisePropertyChanged(() => this.IsComplete);
        }

        /// <summary>
        /// Casts the base's model field; the constructor passes a Grid, so the cast succeeds for
        /// instances built here.
        /// </summary>
        private ModelGrid Model
        {
            get { return this.model as ModelGrid; }
        }

        /// <summary>
        /// Evaluated again on each enumeration, so it shows the current IsSelected state of each
        /// row.
        /// </summary>
        public IEnumerable<Row> SelectedRows
        {
            get { return this.Rows.Where(r => r.IsSelected); }
        }

        public bool IsColumnVisible()
        {
            return true;
        }

        public class Row : RowBase
        {
            public Row(GridViewModel parent, Guid id) : base(parent, id)
            {
            }

            /// <summary>
            /// Passes this row's own id to the parent grid's rule.
            /// </summary>
            public bool IsCellEditable(int colIndex)
            {
                return this.Parent.IsCellEditable(this.RowId, colIndex);
            }
        }
    }
}
