using System.Drawing;

namespace ElbeRix.Controls
{
    /// <summary>
    /// Supplies per-item behaviour for a CustomListBox: selection, row height, painting and drop
    /// handling. Each call receives the list box and the item index.
    /// </summary>
    public interface ICustomListBoxDelegate
    {
        /**
         * Returns true if the item at the specified index is selectable.
         */
        bool IsItemSelectable(CustomListBox listBox, int index);

        /**
         * Returns the row height for the item at the specified index.
         */
        int MeasureItemHeight(CustomListBox listBox, int index, Graphics graphics);

        /**
         * Paints a list box item within the specified bounds.
         */
        void PaintItem(CustomListBox listBox, int index, Rectangle bounds, Graphics graphics);

        /**
         * Returns true if the dropped data can be dropped onto the list box.
         */
        bool CanDrop(CustomListBox listBox, object droppedData);

        /**
         * Queried when an item is dropped onto the list box. The object returned will be what's inserted in the list box.
         */
        object ItemForDrop(CustomListBox listBox, object droppedData);
    }
}
