using System.Text;

namespace ElbeRix.Flow.Engine.Scripting.Docs
{
    /// <summary>
    /// Implments a document that indents its contents following newlines.
    /// </summary>
    public class IndentDoc : WrappingDoc
    {
        /// <summary>
        /// Initializes a new indent document instance with indentation level and content.
        /// </summary>
        /// <param name="cols">The number of columns to indent.</param>
        /// <param name="doc">The document to wrap in an indent document.</param>
        public IndentDoc(int cols, Doc doc) : base(doc)
        {
            Columns = cols;
        }

        /// <summary>
        /// Gets the number of columns to indent.
        /// </summary>
        public int Columns { get; private set; }

        /// <summary>
        /// Writes the wrapped document with indentation.
        /// </summary>
        /// <param name="builder">The string builder to write to.</param>
        /// <param name="indent">The indent in columns.</param>
        /// <param name="state">The writing state.</param>
        /// <param name="maxWidth">The target maximum width, my line wrapping.</param>
        /// <param name="flat">A value indicating that newlines shouldn't be wrapped.</param>
        public override void Write(StringBuilder builder, int indent, WriteState state, int maxWidth, bool flat)
        {
            // Indent is counted in levels; LineDoc multiplies it by four, so the default of 4 here
            // produces 16 spaces.
            Doc.Write(builder, indent + Columns, state, maxWidth, flat);
        }
    }
}
