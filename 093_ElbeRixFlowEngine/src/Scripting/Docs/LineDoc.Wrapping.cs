using System.Text;

namespace ElbeRix.Flow.Engine.Scripting.Docs
{
    /// <summary>
    /// Defines a doc that holds a new line.
    /// </summary>
    public class LineDoc : Doc
    {
        /// <summary>
        /// Initializes a new line doc.
        /// </summary>
        /// <param name="keepWhenFlattening">A value indicating whether to use a space instead of a newline when the tree is flattened.</param>
        public LineDoc(bool keepWhenFlattening)
        {
            KeepWhenFlattening = keepWhenFlattening;
        }

        /// <summary>
        /// Gets a value indicating that the line instance should be replaced with a
        /// space when flattening nodes.
        /// </summary>
        public bool KeepWhenFlattening { get; private set; }

        public override void Write(StringBuilder builder, int indent, WriteState state, int maxWidth, bool flat)
        {
            if (!flat)
            {
                builder.Append('\n');
                // Indent is multiplied by four, so an indent of 2 writes eight spaces after the
                // newline.
                builder.Append(' ', indent * 4);
            }
            else if (KeepWhenFlattening)
            {
                builder.Append(' ');
            }
        }

        public override int FlattenedWidth()
        {
            return KeepWhenFlattening ? 1 : 0;
        }
    }
}
