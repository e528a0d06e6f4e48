/*
 * A DataGridView base that shows one object of type T per row, held in the row's Tag. The grid is
 * read-only and allows a single full-row selection. Its constructor hooks four grid events.
 * CellMouseDown records in SelectionMade whether the user has picked a row. SelectionChanged and
 * Sorted then clear any selection that arrives while that flag is unset, and SelectionChanged also
 * clears any selection made while the grid lacks focus. CellPainting draws every cell itself:
 * ApplyCellStyles sets the colours, the default paint runs, and TryPaintSelectedCell adds a black
 * frame around the selected row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevAge.Drawing;

namespace ElbeRix.Controls.GridControls
{
    public abstract class GenericGridView<T> : DataGridView where T : class
    {
        #region PROPERTIES
        /// <summary>
        /// Applied through RowTemplate, so only rows created after the constructor runs get this
        /// height.
        /// </summary>
        public const int ROW_HEIGHT = 18;
        /// <summary>
        /// Starts false, so any selection made before the first mouse click is cleared.
        /// </summary>
        private bool SelectionMade { get; set; }
        /// <summary>
        /// Subclasses return true to give column 0 a fixed darker background instead of the
        /// alternating one.
        /// </summary>
        protected virtual bool FirstAsGroupingColumn { get { return false; } }

        public T SelectedRowDataOrNull
        {
            // Returns null when no row is selected or when the row's Tag is not a T; with
            // MultiSelect off there is at most one selected row.
            get { return SelectedRows.OfType<DataGridViewRow>().FirstOrDefault()?.Tag as T; }
        }

        public List<T> SelectedRowsData
        {
            // Gives an empty list when nothing is selected, and a null entry for each selected row
            // whose Tag is not a T.
            get { return SelectedRows.OfType<DataGridViewRow>().Select(r => r.Tag as T).ToList(); }
        }

        #endregion

        /// <summary>
        /// Raised only when the selection changes while the grid has focus and SelectionMade is
        /// true.
        /// </summary>
        public event Action UserSelectionChanged;

        protected GenericGridView()
        {
            CellPainting += GenericGridView_CellPainting;
            Sorted += GenericGridView_Sorted;
            CellMouseDown += GenericGridView_CellMouseDown;            
            SelectionChanged += GenericGridView_SelectionChanged;

            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            BackgroundColor = Color.White;
            BorderStyle = BorderStyle.None;
            CellBorderStyle = DataGridViewCellBorderStyle.None;
            ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;            
            EditMode = DataGridViewEditMode.EditProgrammatically;
            MultiSelect = false;
            RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            RowHeadersVisible = false;
            // Full-row selection is what fills SelectedRows, which both data getters read.
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;            
            RowTemplate.Height = ROW_HEIGHT;
        }

        private void GenericGridView_SelectionChanged(object sender, EventArgs e)
        {
            // A selection set while the grid is unfocused, or before any user click, is removed
            // rather than reported.
            if (!Focused || !SelectionMade)
            {
                ClearSelection();
                return;
            }
            UserSelectionChanged?.Invoke();
        }

        private void GenericGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // RowIndex -1 is a column-header click, which sorts; it keeps an existing user
            // selection but does not create one.
            if (e.Button == MouseButtons.Left && e.RowIndex == -1)
            {
                SelectionMade = this.SelectedRows.Count > 0;
                return;
            }

            // A click on any data cell, or with any button other than left on a header, counts as
            // a user selection.
            SelectionMade = true;
        }

        private void GenericGridView_Sorted(object sender, EventArgs e)
        {
            // Sorting can leave a row selected; it is cleared unless the user chose one.
            if (!SelectionMade)
            {
                ClearSelection();
            }
        }

        private void GenericGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs cellArgs)
        {
            // Negative column indexes are row-header cells, which keep the grid's default
            // painting.
            if (cellArgs.ColumnIndex < 0)
                return;

            ApplyCellStyles(cellArgs);
            cellArgs.Paint(cellArgs.ClipBounds, DataGridViewPaintParts.All);
            TryPaintSelectedCell(cellArgs);

            // Marking the event handled stops the grid from painting again over the frame just
            // drawn.
            cellArgs.Handled = true;
        }

        protected virtual void ApplyCellStyles(DataGridViewCellPaintingEventArgs cellArgs)
        {
            // The column-header row keeps its default style but is still painted by the handler.
            if (cellArgs.RowIndex < 0)
                return;

            Color color;

            // the first column is the grouping column which gets a slightly darker, non-alternating color
            if (cellArgs.ColumnIndex == 0 && FirstAsGroupingColumn)
            {
                color = Utilities.CalculateLightDarkColor(Color.WhiteSmoke, -0.05f);
            } else
            {
                // Row 0 gets WhiteSmoke and row 1 gets White. Selection colours below are set to
                // the same values, so only the frame shows which row is selected.
                color = (cellArgs.RowIndex % 2 == 0) ? Color.WhiteSmoke : Color.White;
            }
                        
            // Set the background color of the cell depending on whether the row is
            // an odd or even row
            cellArgs.CellStyle.BackColor = color;
            // Set the selection background color
            cellArgs.CellStyle.SelectionBackColor = color;
            // Set the selection foreground color
            cellArgs.CellStyle.SelectionForeColor = Color.Black;
            // Set the foreground color
            cellArgs.CellStyle.ForeColor = Color.Black;
        }

        protected virtual void TryPaintSelectedCell(DataGridViewCellPaintingEventArgs cellArgs)
        {
            if (cellArgs.RowIndex < 0)
                return;

            // if the row is selected, paint it edges
            if (Rows[cellArgs.RowIndex].Selected)
            {
                // Runs after the default paint, so the frame lines sit on top of the cell content.
                PaintSelectedCell(cellArgs);
            }
        }

        /// <summary>
        /// Each cell draws its own part of the frame. Only column 0 draws the left edge and only
        /// the last column draws the right edge, while every cell draws the top and bottom. Across
        /// the row the pieces join into one rectangle.
        /// </summary>
        private void PaintSelectedCell(DataGridViewCellPaintingEventArgs cellArgs)
        {
            // A new 2-pixel pen is created per painted cell and disposed when the block ends.
            using (Pen selectionPen = new Pen(Color.Black, 2))
            {
                // paint left edge of selection rectangle appropriately
                if (cellArgs.ColumnIndex == 0)
                {
                    // padding for first cell
                    cellArgs.Graphics.DrawLine(selectionPen,
                        cellArgs.CellBounds.Left + 2,
                        cellArgs.CellBounds.Top,
                        cellArgs.CellBounds.Left + 2,
                        cellArgs.CellBounds.Bottom);
                }

                // paint right edge of selection rectangle appropriately
                if (cellArgs.ColumnIndex == ColumnCount - 1)
                    cellArgs.Graphics.DrawLine(selectionPen,
                        cellArgs.CellBounds.Right - 1,
                        cellArgs.CellBounds.Top,
                        cellArgs.CellBounds.Right - 1,
                        cellArgs.CellBounds.Bottom);

                // paint top edge of selection rectangle appropriately
                if (cellArgs.ColumnIndex == 0)
                {
                    // additional padding for first cell
                    cellArgs.Graphics.DrawLine(selectionPen,
                        cellArgs.CellBounds.Left + 1,
                        cellArgs.CellBounds.Top + 1,
                        cellArgs.CellBounds.Right,
                        cellArgs.CellBounds.Top + 1);
                }
                else
                {
                    // Cells after the first draw the top edge across their full width, one pixel
                    // below the cell's top.
                    cellArgs.Graphics.DrawLine(selectionPen,
                        cellArgs.CellBounds.Left,
                        cellArgs.CellBounds.Top + 1,
                        cellArgs.CellBounds.Right,
                        cellArgs.CellBounds.Top + 1);
                }

                // paint bottom edge of selection rectangle appropriately
                if (cellArgs.ColumnIndex == 0)
                {
                    // additional padding for first cell
                    cellArgs.Graphics.DrawLine(selectionPen,
                        cellArgs.CellBounds.Left + 1,
                        cellArgs.CellBounds.Bottom - 1,
                        cellArgs.CellBounds.Right,
                        cellArgs.CellBounds.Bottom - 1);
                }
                else
                {
                    // The bottom edge sits one pixel above the cell's bottom, matching the top
                    // edge's inset.
                    cellArgs.Graphics.DrawLine(selectionPen,
                        cellArgs.CellBounds.Left,
                        cellArgs.CellBounds.Bottom - 1,
                        cellArgs.CellBounds.Right,
                        cellArgs.CellBounds.Bottom - 1);
                }
            }
        }
    }
}
