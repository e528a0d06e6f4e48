/*
 * A list box whose selected item the user drags and drops onto another row to reorder the list;
 * while dragging, it tracks the row under the pointer and repaints when that row changes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace ElbeRix.Controls.ListBoxControls
{
    public class DragDropListBox : ListBox
    {
        protected override void OnMouseDown(MouseEventArgs e)
        {
            AllowDrop = true;
            if (SelectedItem != null) DoDragDrop(SelectedItem, DragDropEffects.Move);
        }

        private int _lastInsertionIndex = -1;

        protected override void OnDragOver(DragEventArgs e)
        {
            Point p = PointToClient(new Point(e.X, e.Y));
            int index = IndexFromPoint(p);
            // Repaints only when the hovered row changes, so moving within one row causes no
            // redraw.
            if (index != _lastInsertionIndex)
            {
                _lastInsertionIndex = index;
                Invalidate();
                Update();
            }
            e.Effect = DragDropEffects.Move;
        }

        public int InsertionIndex => _lastInsertionIndex;

        protected override void OnDragDrop(DragEventArgs e)
        {
            Point p = PointToClient(new Point(e.X, e.Y));
            int index = IndexFromPoint(p);
            // A drop below the last row gets index -1 and moves the item to the end: with 4 items,
            // index becomes 3, and after the removal Insert(3) appends.
            if (index < 0) index = Items.Count - 1;
            object data = SelectedItem;

            Items.Remove(data);
            Items.Insert(index, data);

            // Resetting to -1 makes InsertionIndex report no hovered row once the drop is done.
            _lastInsertionIndex = -1;
            Invalidate();
            Update();
        }
    }
}
