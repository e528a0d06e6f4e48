/*
 * A panel that works as a drop-down picker: clicking it shows a borderless, non-activating form
 * below it holding one row control per entry in Items, plain rows or check boxes when MultiSelect
 * is set. Row heights and row drawing come from the MeasureItem and DrawItem events. Rows are
 * built only by UpdateItemsStatus, so it has to run after Items change and before the drop-down
 * opens. While open, the control is an application message filter so a left click outside closes
 * it; on close the checked rows are saved, the first is drawn in the panel with a "+N" badge for
 * extra picks, and SelectionChanged is raised.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Controls
{
    /// <summary>
    /// 複数のオプションを選択するコントロール
    /// ListSelectionEditor で使用します
    /// </summary>
    public class ListSelectionControl : Panel, IMessageFilter
    {
        /// <summary>
        /// Index to show as preselected on the next paint; UpdateSelected resets it to null.
        /// </summary>
        private int? selectedItemIndex;

        private readonly NonActivatingForm dropDownForm;
        
        private readonly FlowLayoutPanel itemsPanel;

        /// <summary>
        /// Check states of the rows that were checked at the last close, keyed by item index;
        /// CreateItems uses them to restore check boxes in multi-select mode and then empties the
        /// dictionary.
        /// </summary>
        private readonly Dictionary<int, CheckState> checkStates = new Dictionary<int, CheckState>();

        /// <summary>
        /// Item の高さを計測するときに発生します
        /// </summary>
        public event EventHandler<MeasureItemEventArgs> MeasureItem;

        /// <summary>
        /// Item の描画にはこのイベントを呼び出して描画させています
        /// </summary>
        public event EventHandler<DrawItemEventArgs> DrawItem;
        
        /// <summary>
        /// 選択されているアイテムが変更されたときに発生します
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// 複数のオプションが選択可能であるのなら true
        /// </summary>
        public bool MultiSelect { get; set; }

        /// <summary>
        /// Item の一覧領域の高さ
        /// </summary>
        public int DropDownHeight { get; set; }

        /// <summary>
        /// Item の一覧
        /// </summary>
        public List<object> Items { get; set; } = new List<object>();

        /// <summary>
        /// The drop-down takes the panel's back color at construction and holds one docked,
        /// vertically flowing, non-wrapping, scrolling panel for the rows; losing activation closes
        /// it.
        /// </summary>
        public ListSelectionControl()
        {
            this.Font = new Font("Segoe UI", (float)8.5);
            this.BorderStyle = BorderStyle.FixedSingle;
            
            dropDownForm = new NonActivatingForm
                               {
                                   FormBorderStyle = FormBorderStyle.None,
                                   BackColor = BackColor,
                                   StartPosition = FormStartPosition.Manual,
                                   ShowInTaskbar = false
                               };
            itemsPanel = new FlowLayoutPanel
                              {
                                  FlowDirection = FlowDirection.TopDown,
                                  BorderStyle = BorderStyle.FixedSingle,
                                  Dock = DockStyle.Fill,
                                  AutoScroll = true,
                                  WrapContents = false,
                                  BackColor = Color.White,
                              };
            dropDownForm.Controls.Add(itemsPanel);

            dropDownForm.Deactivate += (s, e) =>
                                       {
                                           OnDropDownClosed(e);
                                       };
        }

        /// <summary>
        /// Shown without activation, so opening the drop-down does not take activation from the
        /// owner form.
        /// </summary>
        private class NonActivatingForm : Form
        {
            protected override bool ShowWithoutActivation => true;
        }

        /// <summary>
        /// ドロップダウンの外側がクリックされたときにドロップダウンを閉じます
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            // Only this message is checked, comparing the screen cursor position with the form's
            // screen bounds; returning false lets every message continue, so the outside click
            // still reaches its target.
            if (m.Msg == 0x0201)
            {
                // WM_LBUTTONDOWN
                if (!dropDownForm.Bounds.Contains(Cursor.Position))
                    OnDropDownClosed(null);
            }
            return false;
        }

        /// <summary>
        /// 指定した itemIndex の Item を選択状態にして再描画します。
        /// </summary>
        /// <param name="itemIndex">選択状態にする項目のインデックス</param>
        public void UpdateItemsStatus(int? itemIndex)
        {
            // Stores the index to preselect, focuses the panel, rebuilds every row from Items,
            // then calls Update, which paints only areas already invalidated.
            selectedItemIndex = itemIndex;
            this.Focus();
            CreateItems();
            this.Update();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!selectedItemIndex.HasValue)
            {
                base.OnPaint(e);
                return;
            }

            // The index selects both a row control and an entry among only the SelectableListRow
            // items, so it refers to the same item in both only when every item is a
            // SelectableListRow.
            int itemIndex = selectedItemIndex.Value;
            ListSelectionItemControl control = itemsPanel.Controls.OfType<ListSelectionItemControl>().ToList()[itemIndex];

            if (control != null)
            {
                control.CheckState = CheckState.Checked;
                control.ItemCheckChanged();
            }

            var row = Items.OfType<SelectableListRow>().ToArray()[itemIndex];

            using (Graphics g = this.CreateGraphics())
            {
                Rectangle rectangle = new Rectangle(0, 0, this.Width, this.Height);
                // The large text is drawn black at 8.25 pt at the top-left, and the small text
                // dark gray at 6.5 pt one small-font line lower.
                using (Font font = new Font(Font.FontFamily, (float)8.25, FontStyle.Regular))
                {
                    TextRenderer.DrawText(g, row.LargeText, font, rectangle.Location, Color.Black);
                }

                using (Font font = new Font(Font.FontFamily, (float)6.5, FontStyle.Regular))
                {
                    TextRenderer.DrawText(g, row.SmallText, font,
                                          new Point(rectangle.Location.X, rectangle.Location.Y + font.Height), Color.DarkGray);
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        /// <summary>
        /// For each item, MeasureItem is raised with a Graphics from the items panel and the
        /// handler's height is used; each row is the panel width minus 19 px wide. Multi-select
        /// rows restore their state from checkStates and single-select rows start unchecked.
        /// </summary>
        private void CreateItems()
        {
            itemsPanel.Controls.Clear();
            for (int i = 0; i < Items.Count; i++)
            {
                using (Graphics graphics = itemsPanel.CreateGraphics())
                {
                    MeasureItemEventArgs measureItemEventArgs = new MeasureItemEventArgs(graphics, i);
                    MeasureItem?.Invoke(this, measureItemEventArgs);
                    var item = new ListSelectionItemControl(i, MultiSelect, MultiSelect ? GetCheckState(i) : CheckState.Unchecked, OnDrawItem)
                               {
                                   Height = measureItemEventArgs.ItemHeight, Width = this.Width - 19
                               };
                    itemsPanel.Controls.Add(item);

                    // Single-select rows close the drop-down on click and leave at most one row
                    // checked; clicking the already checked row unchecks it and leaves none.
                    if (!MultiSelect)
                    {
                        // Controlsのイベント処理より先に、ItemControlのイベント処理が実行される必要があるためこの順序でリスナーを追加
                        item.Click += (a, c) =>
                                       {
                                           if (!MultiSelect)
                                           {
                                               UncheckAllExceptMe(item);
                                           }
                                           OnDropDownClosed(null);
                                       };
                    }
                }
            }

            // Cleared after use, so a second rebuild without a close in between starts every row
            // unchecked.
            checkStates.Clear();
        }

        private void UncheckAllExceptMe(ListSelectionItemControl me)
        {
            foreach (var target in itemsPanel.Controls.OfType<ListSelectionItemControl>().Where(c => c != me))
                target.CheckState = CheckState.Unchecked;
        }

        /// <summary>
        /// Indexes with no saved entry read as Unchecked.
        /// </summary>
        private CheckState GetCheckState(int index)
        {
            CheckState checkState;
            if (!checkStates.TryGetValue(index, out checkState))
            {
                return CheckState.Unchecked;
            }

            return checkState;
        }

        /// <summary>
        /// チェックされているアイテムを取得します
        /// </summary>
        public IEnumerable<object> GetSelected()
        {
            // Lazily yields the Items entries of checked rows in panel order, looked up by each
            // row's stored index.
            foreach (var control in GetSelectedControls())
            {
                yield return Items[control.Index];
            }
        }

        private IEnumerable<ListSelectionItemControl> GetSelectedControls()
        {
            // Works on a snapshot of the row controls taken when enumeration starts.
            foreach (ListSelectionItemControl item in itemsPanel.Controls.OfType<ListSelectionItemControl>().ToList())
            {
                if (item.CheckState == CheckState.Checked)
                    yield return item;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // The drop-down opens before the base raises Click.
            OnDropDown(e);
            base.OnClick(e);
        }

        private void OnDropDown(EventArgs e)
        {
            // Opens only while hidden: the form sits at the client area's screen position, moved 1
            // px left and 2 px up, plus the panel's height, and is DropDownHeight tall and as wide
            // as the panel. Example: a client area at screen (100, 200) in a 25 px tall panel puts
            // the form at (99, 223).
            if (!dropDownForm.Visible)
            {
                Rectangle fitScreenBounds = this.RectangleToScreen(this.ClientRectangle);
                fitScreenBounds.X = fitScreenBounds.X - 1;  // 枠線分の余白
                fitScreenBounds.Y = fitScreenBounds.Y - 2;  // 枠線分の余白
                dropDownForm.Location = new Point(fitScreenBounds.Location.X, fitScreenBounds.Location.Y + this.Size.Height);
                dropDownForm.Height = DropDownHeight;
                dropDownForm.Width = this.Width;
                dropDownForm.Show(this.FindForm());
                Application.AddMessageFilter(this);
            }
        }

        private void OnDropDownClosed(EventArgs e)
        {
            // Guarded by Visible, so when a row click, an outside click and deactivation all fire,
            // only the first one hides the form and schedules UpdateSelected.
            if (dropDownForm.Visible)
            {
                dropDownForm.Visible = false;
                // BeginInvoke should wait until control lifecycle event ends to prevent ItemControl re-creating issue
                BeginInvoke(UpdateSelected);
                Application.RemoveMessageFilter(this);
            }
        }

        /// <summary>
        /// Paints the default background for the bounds, then passes a copy of the arguments to
        /// DrawItem handlers with this control as sender.
        /// </summary>
        private void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            DrawItem?.Invoke(this, new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, e.State));
        }

        private void UpdateSelected()
        {
            // Runs after the drop-down closes: clears the panel, saves the states of checked rows
            // for the next rebuild and draws the first checked item through DrawItem.
            // SelectionChanged is raised even when nothing is checked.
            using (var g = this.CreateGraphics())
            {
                g.Clear(this.BackColor);
                var controls = GetSelectedControls().ToList();
                checkStates.Clear();
                // All serves only to visit each control; the lambda returns true so none is
                // skipped.
                controls.All(c =>
                             {
                                 checkStates[c.Index] = c.CheckState;
                                 return true;
                             });
                if (controls.Any())
                {
                    OnDrawItem(new DrawItemEventArgs(g, this.Font,
                                                     new Rectangle(0, 0, this.Width, this.Height), controls.First().Index,
                                                     DrawItemState.Default));

                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    // The badge is a square of Height - 8 px placed at Width - Height + 2 and 2 px
                    // down. Example: a 200 by 24 panel gives a 16 px square at (178, 2) showing
                    // "+2" when three rows are checked.
                    var rect = new Rectangle(this.Width - this.Height + 2, 2, this.Height - 8, this.Height - 8);
                    if (controls.Count > 1)
                    {
                        g.DrawRectangle(Pens.Gray, rect);
                        using (var font = new Font(Font.FontFamily, 7f, FontStyle.Regular))
                        {
                            TextRenderer.DrawText(g, string.Format("+{0}", controls.Count - 1), font, rect, Color.Gray);
                        }
                    }
                }
                selectedItemIndex = null;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
                g.Dispose();
            }
        }
    }

    // ドロップダウンのリストに表示する Item
    internal class ListSelectionItemControl : Panel
    {
        /// <summary>
        /// ItemsSource の Index を設定します
        /// </summary>
        public int Index;
        /// <summary>
        /// Null for single-select rows; several members branch on it.
        /// </summary>
        private readonly CheckBox checkBox;
        /// <summary>
        /// Callback into the owning control's OnDrawItem that paints the row content.
        /// </summary>
        private readonly Action<DrawItemEventArgs> drawAction;

        /// <summary>
        /// 選択されているか
        /// </summary>
        public CheckState CheckState { get; set; }

        /// <summary>
        /// With check boxes, a filling CheckBox copies its state into CheckState and repaints the
        /// row content over its own painting; without one, each click on the row flips CheckState
        /// between Checked and Unchecked.
        /// </summary>
        public ListSelectionItemControl(int index, bool checkBox, CheckState state, Action<DrawItemEventArgs> drawAction)
        {
            this.Margin = new Padding(0);
            this.Padding = new Padding(5, 0, 0, 0);
            Index = index;
            CheckState = state;
            this.drawAction = drawAction;
            if (checkBox)
            {
                Controls.Add(this.checkBox = new CheckBox { Dock = DockStyle.Fill, CheckState = state});
                this.checkBox.Paint += (s, e) => OnPaint(e);
                this.checkBox.CheckStateChanged += (a, c) =>
                                                    {
                                                        CheckState = this.checkBox.CheckState;
                                                    };
            }
            else
            {
                this.Click += (a, c) =>
                              {
                                  CheckState = CheckState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
                              };
            }
        }

        /// <summary>
        /// CheckState が変更されたとき Check を更新します
        /// </summary>
        public void ItemCheckChanged()
        {
            // Setting CheckState directly does not update the check box, so this pushes it across;
            // rows without a check box are left as they are.
            if (checkBox != null)
            {
                checkBox.CheckState = CheckState;
            }
        }

        /// <summary>
        /// 指定した index アイテムを描画する情報を取得します
        /// </summary>
        public DrawItemEventArgs GetDrawItemEventArgs(int index)
        {
            // Takes the Graphics from the check box when present, and the bounds start 20 px in
            // from the left in that case. State is Selected while the cursor is inside the row,
            // which drives hover drawing, and NoAccelerator otherwise; the caller disposes the
            // Graphics created here.
            var graphics = checkBox != null ? checkBox.CreateGraphics() : this.CreateGraphics();

            int offset = checkBox != null ? 20 : 0;
            Rectangle drawBounds = new Rectangle(offset, 0, Width - offset, Height);
            graphics.SetClip(drawBounds);
            return new DrawItemEventArgs(graphics, this.Font, drawBounds, index, new Rectangle(0, 0, this.Width, this.Height).Contains(this.PointToClient(Cursor.Position))
                                                                                     ? DrawItemState.Selected
                                                                                     : DrawItemState.NoAccelerator);
        }

        /// <summary>
        /// Only the bounds and state of GetDrawItemEventArgs are used; drawing goes to the paint
        /// event's Graphics, which for check-box rows is the check box's because its Paint calls
        /// this method.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var info = GetDrawItemEventArgs(Index);
            this.drawAction(new DrawItemEventArgs(e.Graphics, this.Font, info.Bounds, this.Index, info.State));
            info.Graphics.Dispose();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // Repainting on enter and leave redraws the hover-based Selected state.
            base.OnMouseEnter(e);
            this.Refresh();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.Refresh();
        }
    }
}
