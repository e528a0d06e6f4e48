/*
 * Backs a read-only table step control and adds client-side sorting and paging to it. Sort state
 * is held as a column index plus a direction: 1 for ascending, -1 for descending and 0 for none.
 * StepSorting cycles through these states, and SortedRows applies them to a copy of the rows.
 * Paging grows the visible row count by PageSize. GenerateRowSchema separately packs columns into
 * layout rows six units wide.
 */
using ElbeRix.Flow.Common.Step.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    public class TablePresentationViewModel : ControlViewModelBase
    {
        private int sortDirection;
        private int sortColumnIndex = -1;
        /// <summary>
        /// Starts at one page; VisibleRows caps it at the row count.
        /// </summary>
        private int visibleRows = 25;
        public static int PageSize = 25;
        public TablePresentationViewModel (TablePresentation model)
        {
            this.Prompt = model.Prompt.Replace ("|", System.Environment.NewLine);
            this.Columns = model.Columns;
            this.Rows = model.Rows;
        }

        public int SortColumnIndex
        {
            get
            {
                return this.sortColumnIndex;
            }
        }

        public int SortDirection
        {
            get
            {
                return this.sortDirection;
            }
        }

        public int VisibleRows {
            get
            {
                return Math.Min( this.visibleRows, this.Rows.Count);
            }
        }

        public bool HasMoreRows {
            get
            {
                return this.visibleRows < this.Rows.Count;
            }
        }

        public void ShowMoreRows()
        {
            // Example with 60 rows: 25, then 50, then 60, after which HasMoreRows is false.
            this.visibleRows = Math.Min (this.visibleRows + TablePresentationViewModel.PageSize, this.Rows.Count);
        }

        public string Prompt { get; private set; }
        public System.Collections.Generic.List<TablePresentation.TablePresentationRow> Rows { get; private set; }
        public System.Collections.Generic.List<TablePresentation.TablePresentationColumn> Columns { get; private set; }

        public override bool HasExternalLabel { get { return true; } }
        public override string ExternalLabelText { get { return this.Prompt; } }

		public override bool IsInputControl { get { return false; } }

        public TablePresentation.TablePresentationColumn SortingColumnOrNull
        {
            get
            {
                // An index of -1 or one outside Columns means no sort column.
                if (this.sortColumnIndex <= -1 || this.sortColumnIndex >= this.Columns.Count)
                {
                    return null;
                }
                return this.Columns[this.sortColumnIndex];
            }
        }

        public void StepSorting(TablePresentation.TablePresentationColumn column)
        {
            // Clicking the same column moves ascending to descending and descending to cleared. A
            // different column starts ascending.
            if (column.Equals(this.SortingColumnOrNull))
            {
                if (this.sortDirection == 1)
                {
                    this.sortDirection = -1;
                }
                else if (this.sortDirection == -1)
                {
                    this.ClearSorting();
                }
            }
            else
            {
                this.SetSorting(column);
            }
        }

        public void SetSorting(TablePresentation.TablePresentationColumn column, bool descendingOrder = false)
        {
            this.sortColumnIndex = this.Columns.IndexOf(column);
            this.sortDirection = descendingOrder ? -1 : 1;
        }

        public void SetSorting(TablePresentation.TablePresentationColumn column, int direction) {
            this.sortColumnIndex = this.Columns.IndexOf (column);
            this.sortDirection = direction;
        }

        public void ClearSorting()
        {
            this.sortColumnIndex = -1;
            this.sortDirection = 0;
        }

        public List<ElbeRix.Flow.Common.Step.Controls.TablePresentation.TablePresentationRow> SortedRows()
        {
            // With no sort active, the model's own list is returned, not a copy.
            if (this.sortColumnIndex == -1 || this.sortDirection == 0)
            {
                return this.Rows;
            }

            // Takes a leading number from the cell text, e.g. "12.5 kg" yields "12.5". Text such
            // as "abc" matches an empty string, which double.TryParse rejects.
            Regex getNumberRegEx = new Regex (@"^-?\d*([0-9,\.]+)?");
            ElbeRix.Flow.Common.Step.Controls.TablePresentation.TablePresentationColumn sortColumn = this.Columns [this.sortColumnIndex];
            // Sorting a copy keeps Rows in model order.
            var ret = new List<ElbeRix.Flow.Common.Step.Controls.TablePresentation.TablePresentationRow> (this.Rows);
            ret.Sort ((a, b) =>
                {
                    string va = a.Cells[this.sortColumnIndex].Value;
                    string vb = b.Cells[this.sortColumnIndex].Value;

                    // In numeric mode, a pair in which either value fails to parse compares as
                    // equal, because control falls through to return 0.
                    if (sortColumn.NumericSorting)
                    {
                        Match matcha = getNumberRegEx.Match (va);
                        Match matchb = getNumberRegEx.Match (vb);
                        double doublevala, doublevalb;
                        if (matcha.Success && double.TryParse (matcha.Value, out doublevala) && matchb.Success && double.TryParse (matchb.Value, out doublevalb))
                        {
                            return doublevala.CompareTo (doublevalb);
                        }
                    }
                    else
                    {
                        // Text columns use plain string CompareTo.
                        return va.CompareTo (vb);
                    }

                    return 0;
                });

            if (sortDirection == -1)
            {
                // Descending order is produced by reversing the ascending result.
                ret.Reverse ();
            }

            return ret;
        }

        /// <summary>
        /// Each yielded array holds the widths of the columns placed on one layout row, and the
        /// widths always sum to 6. Example: sizes [0,0,0,1] give {2,2,2} and then {6}. Sizes
        /// [0,2,1] give {2,4} and then {6}. Sizes [1,1] give a single {3,3}.
        /// </summary>
        public static IEnumerable<int[]> GenerateRowSchema(IEnumerable<TablePresentation.TablePresentationColumn> columns)
        {
            var sizes = columns.Select(c => c.Size).ToList();
            for (int i = 0; i < sizes.Count; i++)
            {
                if (i + 1 == sizes.Count)
                {//last row ? take the space left
                    yield return new[] { 6 };
                    continue;
                }
                if (sizes.ElementAt(i) == 2)
                {//wide rows should take whole space
                    yield return new[] { 6 };
                    continue;
                }
                // Three consecutive size-0 columns share a layout row, and i skips the two extra
                // columns consumed.
                if (i + 2 < sizes.Count && sizes.ElementAt(i) == 0 && sizes.ElementAt(i + 1) == 0 && sizes.ElementAt(i + 2) == 0)
                {//we can fit 3 rows
                    yield return new[] { 2, 2, 2 };
                    i = i + 2;
                    continue;
                }
                // Safe to read i + 1 because the last column was handled above. A size-0 column
                // followed by a wide column gets widths 2 and 4.
                if (sizes.ElementAt(i) == 0 && sizes.ElementAt(i + 1) == 2)
                {
                    yield return new[] { 2, 4 };
                    i = i + 1;
                    continue;
                }
                // Any other pair is split evenly, and its second column is consumed whatever its
                // size, including a wide column.
                yield return new[] { 3, 3 };
                i = i + 1;
                continue;
            }

        }

    }
}
