/*
 * Holds one autocomplete entry: a required icon and text, a font style, two optional appendix
 * strings and a Sources collection that callers may set. ToString returns Text, so a list box that
 * shows items by their string shows the entry text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    public class AutocompleteListItem
    {
        public AutocompleteListItem(Image image, String text, FontStyle style)
            : this(image, text, style, null, null)
        {
        }

        public AutocompleteListItem(Image image, String text, FontStyle style, String appendixPart1, String appendixPart2)
        {
            // A null image or text throws here, while both appendix parts may stay null, as the
            // shorter constructor passes them.
            if (image == null)
                throw new ArgumentNullException("image");
            if (text == null)
                throw new ArgumentNullException("text");

            this.Image = image;
            this.Text = text;
            this.FontStyle = style;
            this.AppendixPart1 = appendixPart1;
            this.AppendixPart2 = appendixPart2;
        }

        public string Text { get; private set; }

        public Image Image { get; private set; }

        public FontStyle FontStyle { get; private set; }

        public IReadOnlyCollection<string> Sources { get; set; }

        public string AppendixPart1 { get; private set; }

        public string AppendixPart2 { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
