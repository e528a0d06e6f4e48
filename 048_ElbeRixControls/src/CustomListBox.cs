/*
 * A scrollable, owner-drawn list control that hands row height, painting, selectability and drop
 * handling to a pluggable delegate, and lets rows be reordered by dragging. Item changes and
 * resizes re-measure every row into a cached height list, which drives hit testing, painting and
 * the scrollbar range; the scrollbar value is the pixel scroll offset. A left press on a
 * selectable row starts a drag recognizer, and once the pointer moves past the system drag size
 * the selected item is sent as drag data tagged with this control's hash code. Drag-over and drop
 * use that tag to tell internal reorders from drops from other sources, and each drag-over
 * recomputes the insertion index that is painted as a line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Collections;
using ElbeRix.Framework.Util;

namespace ElbeRix.Controls
{
    public class CustomListBox : Control, IDragRecognizerDelegate
    {

        /// <summary>
        /// A child anchored to the right edge; its width is subtracted from every row's width.
        /// </summary>
        private readonly VScrollBar _scrollbar;

        /// <summary>
        /// Pixel offset of the first visible content line, copied from the scrollbar value and
        /// subtracted from row tops when hit testing and painting.
        /// </summary>
        private int _scrollTop;

        /// <summary>
        /// Cached heights, one per item in the same order, refilled only by MeasureAllRows; every
        /// height lookup reads this list, so it has to be re-measured after items change unless
        /// measuring is suppressed.
        /// </summary>
        private readonly List<int> _rowHeights = new List<int>();

        /// <summary>
        /// Observable so that any add, remove or replace made through Items re-measures and
        /// repaints.
        /// </summary>
        private readonly ObservableCollection<object> _items = new ObservableCollection<object>();

        /// <summary>
        /// -1 means no row is selected.
        /// </summary>
        private int _selectedIndex = -1;

        /// <summary>
        /// Starts as the built-in default, and the setter rejects null.
        /// </summary>
        private ICustomListBoxDelegate _delegate;

        /// <summary>
        /// Set only between a left press on a selectable row with reordering enabled and either the
        /// mouse up or the start of the drag.
        /// </summary>
        private DragRecognizer _dragRecognizer;

        /// <summary>
        /// Position before which a dropped item lands, from 0 to Items.Count; -1 hides the marker
        /// and makes a drop do nothing.
        /// </summary>
        private int _dragInsertionIndex = -1;

        private readonly Pen _dragInsertionPen = new Pen(Brushes.Black, 2);

        /// <summary>
        /// While true, collection changes repaint but leave the height cache untouched.
        /// </summary>
        private bool _suppressMeasuring;

        /// <summary>
        /// The collection handler and the default delegate are set before anything can measure
        /// rows. The scrollbar sits one pixel inside the border on the right and stretches with the
        /// control.
        /// </summary>
        public CustomListBox()
        {
            DoubleBuffered = true;
            _items.CollectionChanged += Items_CollectionChanged;
            _delegate = new DefaultDelegate();
            AllowDrop = true;
            HasBorder = true;

            _scrollbar = new VScrollBar();
            _scrollbar.Left = Width - _scrollbar.Width - 1;
            _scrollbar.Top = 1;
            _scrollbar.Height = Height - 2;
            _scrollbar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(_scrollbar);
            if (!DesignMode)
            {
                    _scrollbar.ValueChanged += Scrollbar_ValueChanged;
            }
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            // Setting the index only repaints; it does not raise SelectedIndexChanged, which
            // OnMouseDown raises itself.
            set
            {
                _selectedIndex = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The cast throws when the selected item is not a T.
        /// </summary>
        public T GetSelectedItem<T>()
        {
            return (T)SelectedItem;
        }

        public bool AllowReordering { get; set; }

        public event EventHandler SelectedIndexChanged;

        public bool HasBorder { get; set; }

        /// <summary>
        /// Indexes the collection directly, so reading it while SelectedIndex is -1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public object SelectedItem => _items[SelectedIndex];

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICustomListBoxDelegate Delegate
        {
            get => _delegate;
            // Heights and painting both come from the delegate, so replacing it re-measures every
            // row and repaints.
            set
            {
                _delegate = value ?? throw new ArgumentNullException("value");
                MeasureAllRows();
                Invalidate();
            }
        }

        public IList<object> Items => _items;

        /// <summary>
        /// Returns the index of the row under client y, or -1 when y is below the last row.
        /// </summary>
        public int ItemIndexAt(int y)
        {
            return ItemAt(y, out int _);
        }

        /// <summary>
        /// Walks the rows from the top, summing cached heights, and skips rows that end above the
        /// scroll offset. A visible row's top is its content top minus the offset, and y matches
        /// when it lies within that top and top plus height, both ends included, so a y on a shared
        /// edge goes to the upper row. Example: heights 20, 20, 20, offset 10 and y 15: row 0 spans
        /// -10 to 10, row 1 spans 10 to 30, so the result is 1 with localTop 5.
        /// </summary>
        protected int ItemAt(int y, out int localTop)
        {
            int top = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                var rowHeight = GetItemBounds(i, top).Height;
                if (top + rowHeight > _scrollTop)
                {
                    var visibleTop = top - _scrollTop;
                    if (y >= visibleTop && y <= visibleTop + rowHeight)
                    {
                        localTop = y - visibleTop;
                        return i;
                    }
                }

                top += rowHeight;
            }

            localTop = 0;
            return -1;
        }

        /// <summary>
        /// Gives the client y of the top of row index, or of the list's end when index equals
        /// Count, starting at 1 for the border pixel; it places the insertion line.
        /// </summary>
        private int YForItemIndex(int index)
        {
            int top = 1;
            for (int i = 0; i < index; i++)
            {
                top += _rowHeights[i];
            }

            return top - _scrollTop;
        }

        /// <summary>
        /// Every press resets the selection: a miss or an unselectable row sets -1, and
        /// SelectedIndexChanged is raised even when the index did not change.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            var index = ItemIndexAt(e.Y);
            var selectable = index != -1 && Delegate.IsItemSelectable(this, index);
            SelectedIndex = selectable ? index : -1;
            // Mouse moves feed this recognizer until DragStarted or the mouse up discards it.
            if (selectable && AllowReordering && e.Button == MouseButtons.Left)
            {
                _dragRecognizer =  new DragRecognizer(e.Location, this);
            }
            OnSelectedIndexChanged();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            _dragRecognizer?.MouseMove(e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Releasing the button drops any pending drag and hides the insertion marker.
            _dragRecognizer = null;
            _dragInsertionIndex = -1;
        }

        protected void OnSelectedIndexChanged()
        {
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clears to white, draws the optional one-pixel border, paints the rows and then draws the
        /// insertion line on top of them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.White);
            if (HasBorder)
            {
                e.Graphics.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);
            }

            PaintAllRows(e.Graphics);

            if (_dragInsertionIndex != -1)
            {
                PaintDragInsertion(e.Graphics);
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            // Copy is preferred when the source offers both; an internal reorder offers only Move.
            // A foreign drag without list-box data, or one the delegate refuses, is not accepted.
            if (!IsMyDrag(e) && !(e.Data.GetDataPresent(typeof(CustomListBoxDragData)) &&
                  Delegate.CanDrop(this, e.Data.GetData(typeof(CustomListBoxDragData)).Cast<CustomListBoxDragData>().Data)))
            {
                e.Effect = DragDropEffects.None;
            }
            else if ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                if ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
                {
                    e.Effect = DragDropEffects.Move;
                }
            }

            // The insertion index is recomputed on every drag-over whatever effect was chosen;
            // drag coordinates are in screen space and are converted to client space first.
            int innerTop;
            var hoveredItemIndex = ItemAt(PointToClient(new Point(e.X, e.Y)).Y, out innerTop);
            // Hovering below the last row targets the end of the list.
            if (hoveredItemIndex == -1)
            {
                _dragInsertionIndex = Items.Count;
            }
            else
            {
                // The lower half of a row inserts after it, the upper half before it. Example: in
                // a 24 px row, 13 px down gives hoveredItemIndex + 1 and 12 px down gives
                // hoveredItemIndex.
                if (innerTop > _rowHeights[hoveredItemIndex] / 2)
                {
                    _dragInsertionIndex = hoveredItemIndex + 1;
                }
                else
                {
                    _dragInsertionIndex = hoveredItemIndex;
                }

                if (IsMyDrag(e))
                {
                    if (_dragInsertionIndex == SelectedIndex || _dragInsertionIndex == SelectedIndex + 1)
                    {
                        _dragInsertionIndex = -1;   // No need to show drag insertion marker if item is dragged to its original index or in between original two items
                    }
                }
            }

            Invalidate();
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            // Returns early whenever the marker is hidden, which covers dropping an item back at
            // or beside its own position.
            if (_dragInsertionIndex < 0)
            {
                return;
            }

            // A foreign drop inserts whatever the delegate's ItemForDrop returns at the marker and
            // selects it; a null result or missing drag data inserts nothing.
            if (!IsMyDrag(e))
            {
                var dragData = e.Data.GetData(typeof(CustomListBoxDragData));
                var newItem = dragData == null ? null : Delegate.ItemForDrop(this, dragData.Cast<CustomListBoxDragData>().Data);
                if (newItem != null)
                {
                    _items.Insert(_dragInsertionIndex, newItem);
                    SelectedIndex = _items.IndexOf(newItem);
                }
            }
            else
            {
                // An internal drop changes the list only when the effect is Move.
                if (e.Effect == DragDropEffects.Move)
                {
                    var item = _items[SelectedIndex];
                    var indexToRemove = SelectedIndex;
                    // The moved item is first replaced by a placeholder so indexes stay as they
                    // were when the marker was computed, then inserted at the marker, and the
                    // placeholder is removed last. Example: A, B, C, D moving A to marker 3 gives
                    // temp, B, C, A, D and then B, C, A, D.
                    var temp = new object();
                    // The replace and insert skip measuring; the later Remove re-measures once the
                    // list again holds only real items.
                    SuppressingMeasuring(
                                         () =>
                                         {
                                             _items[indexToRemove] = temp;
                                             _items.Insert(_dragInsertionIndex, item);
                                         });
                    _items.Remove(temp);
                    SelectedIndex = _items.IndexOf(item);
                }
            }

            _dragInsertionIndex = -1;
            Invalidate();
            base.OnDragDrop(e);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            // A foreign drag the delegate accepts gets Copy; any other drag, internal ones
            // included, gets Move when the source allows it and None otherwise.
            if (!IsMyDrag(e) && e.Data.GetDataPresent(typeof(CustomListBoxDragData)) &&
                Delegate.CanDrop(this, e.Data.GetData(typeof(CustomListBoxDragData)).Cast<CustomListBoxDragData>().Data))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                if ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
                {
                    e.Effect = DragDropEffects.Move;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }

            Invalidate();
        }

        protected override void OnDragLeave(EventArgs e)
        {
            // Leaving the control hides the marker.
            _dragInsertionIndex = -1;
            Invalidate();
        }

        private void SuppressingMeasuring(Action action)
        {
            // The finally block clears the flag even when the action throws.
            _suppressMeasuring = true;
            try
            {
                action();
            }
            finally
            {
                _suppressMeasuring = false;
            }
        }

        private void PaintDragInsertion(Graphics graphics)
        {
            // Draws a 2 px black line across the full width at the top of the target row.
            var y = YForItemIndex(_dragInsertionIndex);
            graphics.DrawLine(_dragInsertionPen, 0, y, ClientRectangle.Width, y);
        }

        /// <summary>
        /// Sums row tops from 0 as ItemAt does, paints only rows that end below the scroll offset,
        /// shifted up by it, and stops once the running top passes the bottom of the client area.
        /// </summary>
        private void PaintAllRows(Graphics graphics)
        {
            int top = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                var rect = GetItemBounds(i, top);
                if (top + rect.Height > _scrollTop)
                {
                    rect.Offset(0, -_scrollTop);
                    PaintSingleRow(i, rect, graphics);
                }

                top += rect.Height;
                if (top - _scrollTop > ClientRectangle.Height)
                {
                    break;
                }
            }
        }

        private void PaintSingleRow(int rowIndex, Rectangle bounds, Graphics graphics)
        {
            Delegate.PaintItem(this, rowIndex, bounds, graphics);
        }

        /// <summary>
        /// Row rectangle in unscrolled content coordinates: it starts at 1 to clear the border, its
        /// width leaves out the scrollbar and two border pixels, and its height comes from the
        /// cache.
        /// </summary>
        private Rectangle GetItemBounds(int rowIndex, int top)
        {
            return new Rectangle(1, 1 + top, Width - _scrollbar.Width - 2,
                                 GetMeasuredHeight(rowIndex));
        }

        private int GetMeasuredHeight(int rowIndex)
        {
            return _rowHeights[rowIndex];
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!_suppressMeasuring)
            {
                MeasureAllRows();
            }
            Invalidate();
        }

        private void Scrollbar_ValueChanged(object sender, EventArgs e)
        {
            _scrollTop = _scrollbar.Value;
            Invalidate();
        }

        /// <summary>
        /// Resizing can change both the heights the delegate measures and the scroll range, so all
        /// rows are re-measured before the base raises SizeChanged.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            MeasureAllRows();
            base.OnSizeChanged(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The wheel delta is used directly as pixels, clamped to 0 and the highest reachable value.
            _scrollbar.Value = Math.Min(Math.Max(0, _scrollbar.Value - e.Delta), _scrollbar.Maximum - _scrollbar.LargeChange + 1);
        }

        /// <summary>
        /// Asks the delegate for each item's height using a temporary Graphics from the control,
        /// replaces the whole cache, then recomputes the scrollbar, so every change costs one
        /// measurement per item.
        /// </summary>
        private void MeasureAllRows()
        {
            using (var graphics = CreateGraphics())
            {
                _rowHeights.Clear();
                _rowHeights.AddRange(Enumerable.Range(0, Items.Count).Select(i => MeasureSingleRow(i, graphics)));
            }

            UpdateScrollbar();
        }

        /// <summary>
        /// The range is recomputed only when the rows overflow the client height; otherwise the
        /// scrollbar is just disabled.
        /// </summary>
        private void UpdateScrollbar()
        {
            var totalHeight = _rowHeights.Sum();
            _scrollbar.Enabled = totalHeight > ClientRectangle.Height;
            if (totalHeight > ClientRectangle.Height)
            {
                // The reachable range is the hidden overflow; Maximum adds LargeChange - 1 because the
                // thumb stops at Maximum - LargeChange + 1. For example, rows totalling 500 px in a
                // 300 px client area give a range of 0 to 200.
                var largeChange = ClientRectangle.Height / 2;
                _scrollbar.Maximum = totalHeight - ClientRectangle.Height + largeChange - 1;
                _scrollbar.SmallChange = 8;
                _scrollbar.LargeChange = largeChange;
            }
        }

        private int MeasureSingleRow(int index, Graphics graphics)
        {
            return Delegate.MeasureItemHeight(this, index, graphics);
        }

        /// <summary>
        /// A drag counts as internal when it carries list-box drag data whose source hash code
        /// equals this control's GetHashCode.
        /// </summary>
        private bool IsMyDrag(DragEventArgs dragEvent)
        {
            return dragEvent.Data.GetDataPresent(typeof(CustomListBoxDragData)) &&
                   (dragEvent.Data.GetData(typeof(CustomListBoxDragData)).Cast<CustomListBoxDragData>().SourceListBoxHashCode) == GetHashCode();
        }

        /// <summary>
        /// Called by the recognizer once movement passes the threshold. The recognizer is discarded
        /// first so later moves do not start another drag; DoDragDrop offers only Move, which is
        /// the effect the drag handlers give internal reorders.
        /// </summary>
        void IDragRecognizerDelegate.DragStarted()
        {
            if (SelectedIndex >= 0)
            {
                _dragRecognizer = null;
                DoDragDrop(new CustomListBoxDragData { SourceListBoxHashCode = GetHashCode(), Data = SelectedItem }, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Used until a delegate is assigned: accepts every drop, inserts the dropped object
        /// itself, makes every row selectable, gives each row the font height plus 8 px, and draws
        /// the item's ToString vertically centered, highlighted when selected.
        /// </summary>
        private class DefaultDelegate : ICustomListBoxDelegate
        {
            public bool CanDrop(CustomListBox listBox, object droppedData)
            {
                return true;
            }

            public object ItemForDrop(CustomListBox listBox, object droppedData)
            {
                return droppedData;
            }

            public bool IsItemSelectable(CustomListBox listBox, int index)
            {
                return true;
            }

            public int MeasureItemHeight(CustomListBox listBox, int index, Graphics graphics)
            {
                return listBox.Font.Height + 8;
            }

            public void PaintItem(CustomListBox listBox, int index, Rectangle bounds, Graphics graphics)
            {
                bool isSelected = index == listBox.SelectedIndex;
                if (isSelected)
                {
                    graphics.FillRectangle(SystemBrushes.Highlight, bounds);
                }

                var textColor = isSelected ? SystemColors.HighlightText : SystemColors.ControlText;

                TextRenderer.DrawText(graphics, listBox.Items[index].ToString(), listBox.Font, bounds, textColor, TextFormatFlags.VerticalCenter);
            }
        }
    }
}
