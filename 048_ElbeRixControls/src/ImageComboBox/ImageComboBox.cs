/*
 * An owner-drawn drop-down list that paints ImageComboBoxItem entries as a square image followed
 * by black text, and ImageComboBoxEmptyItem entries as gray text only. Items of any other type get
 * only the background and the focus rectangle. SetSelectedItemByText and GetSelectedItemText
 * convert between the selection and an item's text, and an empty item at index 0 serves as the
 * fallback selection. Both item classes return their Text from ToString, or an empty string when
 * Text is null.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.ImageComboBox
{
    public class ImageComboBox : ComboBox
    {
        public ImageComboBox() : base()
        {
            // OwnerDrawFixed sends every item paint through OnDrawItem at one shared ItemHeight,
            // and DropDownList blocks free typing, so the selection is always one of the Items.
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Index is -1 when there is nothing to paint, such as a closed box with no selection;
            // in that case only the focus rectangle and the base handler run.
            if (e.Index != -1)
            {
                e.DrawBackground();

                if (Items[e.Index] is ImageComboBoxItem)
                {
                    ImageComboBoxItem drawItem = Items[e.Index] as ImageComboBoxItem;
                    // The image is scaled to an ItemHeight square at the left edge, so the text
                    // starts ItemHeight + 5 pixels in: with ItemHeight 16, the text is drawn at X
                    // + 21, Y + 5.
                    e.Graphics.DrawImage(drawItem.Image, e.Bounds.X, e.Bounds.Y, ItemHeight, ItemHeight);
                    TextRenderer.DrawText(e.Graphics, drawItem.Text, this.Font, new Point(e.Bounds.X + ItemHeight + 5, e.Bounds.Y + 5), Color.Black);
                }
                else if (Items[e.Index] is ImageComboBoxEmptyItem)
                {
                    ImageComboBoxEmptyItem drawItem = Items[e.Index] as ImageComboBoxEmptyItem;
                    TextRenderer.DrawText(e.Graphics, drawItem.Text, this.Font, new Point(e.Bounds.X, e.Bounds.Y + 5), Color.Gray);
                }
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
        public void SetSelectedItemByText(string text)
        {
            // The index is counted by hand because the foreach over Items gives no position; the
            // first ImageComboBoxItem whose Text matches wins.
            int index = 0;
            foreach(var item in Items)
            {
                if (item is ImageComboBoxItem && (item as ImageComboBoxItem).Text == text)
                {
                    this.SelectedIndex = index;
                    return;
                }
                index += 1;
            }

            // With no match, an empty item at index 0 is selected if there is one; otherwise the
            // selection is cleared.
            if (Items.Count > 0 && Items[0] is ImageComboBoxEmptyItem)
                this.SelectedIndex = 0;
            else
                this.SelectedIndex = -1;
        }

        public string GetSelectedItemText()
        {
            if (this.SelectedIndex == -1)
                return null;

            if (Items[this.SelectedIndex] is ImageComboBoxItem)
            {
                // ToString gives the item's Text, or an empty string when Text is null, so a
                // selected image item never returns null here; a selected empty item returns null,
                // as no selection does.
                return Items[this.SelectedIndex].ToString();
            }

            return null;
        }
    }

    public class ImageComboBoxItem
    {
        public ImageComboBoxItem(string text, Image image)
        {
            Text = text;
            Image = image;
        }

        public string Text { get; private set; }
        public Image Image { get; private set; }

        public override string ToString()
        {
            return Text ?? "";
        }
    }

    public class ImageComboBoxEmptyItem
    {
        public ImageComboBoxEmptyItem(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        public override string ToString()
        {
            return Text ?? "";
        }
    }
}
