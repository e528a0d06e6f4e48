using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElbeRix.Flow.Engine.Scripting.Docs;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal static class DocExtensions
    {
        public static Doc Compose(this IEnumerable<Doc> docs)
        {
            return new CompositeDoc(docs);
        }
    }

    /// <summary>
    /// Defines an abstract class that can act as building blocks in pretty-printing code.
    /// </summary>
    public abstract class Doc
    {
        /// <summary>
        /// Stores a space as a document.
        /// </summary>
        private static readonly Doc _space = Text(" ");

        /// <summary>
        /// Writes the current tree of documents to a string builder.
        /// </summary>
        /// <param name="builder">The string builder to write to.</param>
        /// <param name="indent">The indent in columns.</param>
        /// <param name="state">The writing state.</param>
        /// <param name="maxWidth">The target maximum width, my line wrapping.</param>
        /// <param name="flat">A value indicating that newlines shouldn't be wrapped.</param>
        public abstract void Write(StringBuilder builder, int indent, WriteState state, int maxWidth, bool flat);

        /// <summary>
        /// Calculates the width of all the nodes in the group if line wrapping was
        /// disabled.
        /// </summary>
        /// <returns>The width of all nodes if laid out in a single line.</returns>
        public abstract int FlattenedWidth();

        /// <summary>
        /// Converts the string instance into a text doot.
        /// </summary>
        /// <param name="text">The text doc.</param>
        public static implicit operator Doc(string text) => new TextDoc(text);

        /// <summary>
        /// Composes two docs into one.
        /// </summary>
        /// <param name="a">The first doc.</param>
        /// <param name="b">The second doc.</param>
        /// <returns>A compound doc.</returns>
        public static Doc operator +(Doc a, Doc b) => Compose(a, b);

        /// <summary>
        /// Creates a space.
        /// </summary>
        /// <returns>A cached space instance.</returns>
        public static Doc Space() => _space;

        /// <summary>
        /// Creates a nil doc instance.
        /// </summary>
        /// <returns>A null doc.</returns>
        public static Doc Nil() => NilDoc.Instance;

        /// <summary>
        /// Creates a new text doc.
        /// </summary>
        /// <param name="text">The text to include in the document.</param>
        /// <returns>The doc instance.</returns>
        public static Doc Text(string text) => new TextDoc(text);

        /// <summary>
        /// Creates a new line doc.
        /// </summary>
        /// <param name="keepWhenFlattening">A value indicating whether to replace the node with a space/nil when flattening.</param>
        /// <returns>The doc instance.</returns>
        public static Doc Line(bool keepWhenFlattening = true) => new LineDoc(keepWhenFlattening);

        /// <summary>
        /// Creates a new composition doc instance.
        /// </summary>
        /// <param name="docs">The docs to compose.</param>
        /// <returns>The composite doc.</returns>
        public static Doc Compose(params Doc[] docs) => new CompositeDoc(docs);

        /// <summary>
        /// Aligns the text doc based on the current indent level.
        /// </summary>
        /// <returns>This instance wrapped in an indent doc instance.</returns>
        public Doc Align() => new AlignDoc(this);

        /// <summary>
        /// Indents the text doc instance with the given size.
        /// </summary>
        /// <param name="cols">The number of columns to indent.</param>
        /// <returns>This instance, wrapped in an indent instance.</returns>
        public Doc Indent(int cols = 4) => new IndentDoc(cols, this);

        /// <summary>
        /// Groups the doc instance.
        /// </summary>
        /// <returns>This instance, wrapped in a group instance.</returns>
        public Doc Group()
        {
            return new GroupDoc(this);
        }

        /// <summary>
        /// Flattens the embedded doc.
        /// </summary>
        /// <returns>This instance, wrapped in a flat instance.</returns>
        public Doc Flat() => new FlatDoc(this);

        /// <summary>
        /// Repeats the document instance 'n' times.
        /// </summary>
        /// <param name="n">The number of times to repeat the doc.</param>
        /// <returns>A composite doc instance.</returns>
        public Doc Repeat(int n) => Enumerable.Repeat(this, n).Compose();

        /// <summary>
        /// Generates a comma separated block instance.
        /// </summary>
        /// <param name="start">The starting document.</param>
        /// <param name="contents">The conceptual contents to place in between start/end markers.</param>
        /// <param name="end">The ending document.</param>
        /// <returns>A comma separated block doc instance.</returns>
        public static Doc CommaSeparatedBlock(Doc start, IReadOnlyCollection<Doc> contents, Doc end) => CommaSeparatedBlock(start, CommaSeparated(contents).Compose(), end);

        /// <summary>
        /// Generates a comma separated block instance.
        /// </summary>
        /// <param name="start">The starting document.</param>
        /// <param name="contents">The conceptual contents to place in between start/end markers.</param>
        /// <param name="end">The ending document.</param>
        /// <returns>A comma separated block doc instance.</returns>
        public static Doc CommaSeparatedBlock(Doc start, Doc contents, Doc end) => (start + contents.Indent() + Line(false) + end).Group();

        /// <summary>
        /// Places docs for comma separated items.
        /// </summary>
        /// <param name="contents">The docs for each content item.</param>
        /// <returns>An enumeration of comma separated doc instances.</returns>
        private static IEnumerable<Doc> CommaSeparated(IReadOnlyCollection<Doc> contents)
        {
            var index = 0;

            foreach (var element in contents)
            {
                // The first item's line becomes nothing when flattened, so "(" is followed
                // directly by the item; later lines become a space after the comma.
                yield return Line(index > 0);
                yield return element;

                // No comma follows the last item.
                if (index < contents.Count - 1)
                {
                    yield return ",";
                }

                index++;
            }
        }

        /// <summary>
        /// Formats the tree of text docs to a string.
        /// </summary>
        /// <returns>The string representation of the formatted tree of docs.</returns>
        public override string ToString() => ToString(int.MaxValue);

        /// <summary>
        /// Formats the tree of text docs to a sstring, using the given target width for
        /// line wrapping.
        /// </summary>
        /// <param name="targetWidth">The width at which to try to wrap lines.</param>
        /// <returns>The string representation of the formatted tree of docs.</returns>
        public string ToString(int targetWidth)
        {
            var builder = new StringBuilder();

            Write(builder, 0, new WriteState(), targetWidth, false);

            return builder.ToString();
        }
    }
}
