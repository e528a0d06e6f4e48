using System.Windows.Forms;
using System.Drawing;
using System;

namespace ElbeRix.Controls.ListBoxControls
{
    /// <summary>
    /// Exposes methods to work with ListBoxes with Images
    /// </summary>
    public sealed class ImageListBox : ListBox
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the Control with the specified 
        /// OwnerDrawFixed set for the DrawMode thus allowing us to use the DrawItem event.
        /// </summary>
        public ImageListBox()
        {
            // With fixed owner draw, every item is ItemHeight tall and is painted by OnDrawItem.
            this.DrawMode = DrawMode.OwnerDrawFixed;
        }

        #endregion

        #region Properties

        public string SelectedItemName
        {
            get
            {
                if (this.SelectedIndex == -1)
                {
                    return null;
                }

                // Image items report their Name; any other item reports its ToString text.
                if (Items[this.SelectedIndex] is ImageListBoxItem)
                {
                    return ((ImageListBoxItem)Items[this.SelectedIndex]).Name;
                }
                else
                {
                    return Items[this.SelectedIndex].ToString();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Overloaded method Draws each item with an image
        /// </summary>
        /// <param name="a_args">DrawItemEventArgs args for lising item</param>
        protected override void OnDrawItem(DrawItemEventArgs a_args)
        {
            // Index is -1 when there is no item to paint, and then the base handles the call.
            if (this.Items.Count == 0 || a_args.Index == -1)
            {
                base.OnDrawItem(a_args);
                return;
            }

            // The background is drawn first so that the selection highlight lies under the image
            // and the text.
            a_args.DrawBackground();
            a_args.DrawFocusRectangle();
            Graphics graph = a_args.Graphics;

            if (Items[a_args.Index] is ImageListBoxItem)
            {
                ImageListBoxItem item = this.Items[a_args.Index] as ImageListBoxItem;
                // Item.Image must not be null. The image is shrunk by 2px in each dimension and
                // shifted 1px right and 1px up: a 16x16 image is drawn as 14x14 at (Left + 1, Top
                // - 1).
                graph.DrawImage(item.Image, new Rectangle(a_args.Bounds.Left + 1, a_args.Bounds.Top - 1, item.Image.Width - 2, item.Image.Height - 2));

                // The text starts at an x equal to the image width (16 for a 16px image) and is
                // not offset by Bounds.Left.
                TextRenderer.DrawText(graph, item.ToString(), Font, new Point(item.Image.Width, a_args.Bounds.Top), a_args.ForeColor);
            }
            else
            {
                TextRenderer.DrawText(graph, Items[a_args.Index].ToString(), this.Font, new Point(a_args.Bounds.Left, a_args.Bounds.Top), a_args.ForeColor);
            }

            // Called last so that DrawItem subscribers can paint over the image and text.
            base.OnDrawItem(a_args);
        }

        #endregion
    }

    /// <summary>
    /// A custom ListBoxItem that contains its Text and Image
    /// </summary>
    public class ImageListBoxItem
    {
        #region Properties

        public string Name { get; private set; }

        public Image Image { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ListBoxItem class 
        /// with the specified name and image assigned
        /// </summary>
        /// <param name="a_name">Text to be displayed in list item</param>
        /// <param name="a_image">Image to be displayed in list item</param>
        public ImageListBoxItem(string a_name, Image a_image)
        {
            this.Name = a_name;
            this.Image = a_image;
        }

        #endregion

        #region Methods

        /// <summary>
        /// OnDrawItem draws this text, so an item shows its Name.
        /// </summary>
        public override String ToString()
        {
            return Name;
        }

        #endregion
    }
}
