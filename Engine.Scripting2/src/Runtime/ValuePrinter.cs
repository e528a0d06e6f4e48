/*
 * Prints a value in two passes. ToNode turns the value into a tree of nodes, each holding its
 * one-line text worked out bottom-up. Layout then writes the tree, keeping a node on one line when
 * it fits from the current column within the width and otherwise breaking it item by item. A
 * function or binary anywhere inside the value gives no node, so the whole print is empty.
 * Streamed sequences are read fully while the nodes are built.
 */
using System.Globalization;
using System.Text;
using Engine.Scripting2.Parsing;
using Engine.Scripting2.Typing;

namespace Engine.Scripting2.Runtime;

/// <summary>
/// Writes values as script expressions. A record or sequence that does not fit on the rest of
/// its line is written with one item per line, indented by two spaces.
/// </summary>
internal static class ValuePrinter
{
    public static async ValueTask<Maybe<string>> Print(Value value, int width)
    {
        var node = await ToNode(value);
        if (node is null)
            return Maybe.None;

        var sb = new StringBuilder();
        Layout(node, sb, 0, width);
        return sb.ToString();
    }

    /// <summary>
    /// Flat is the whole value on one line; Items are the children of a record or sequence, each
    /// with its key prefix.
    /// </summary>
    private sealed record Node(string Flat, string Open, string Close, IReadOnlyList<(string Prefix, Node Item)> Items);

    private static async ValueTask<Node> ToNode(Value value)
    {
        switch (value)
        {
            case NullValue:
                return Leaf("null");
            case NumberValue n:
                return Leaf(n.Number.ToString(CultureInfo.InvariantCulture));
            case TextValue t:
                return Leaf(Tau.Quote(t.Text));
            case BooleanValue b:
                return Leaf(b.Boolean ? "true" : "false");
            case DateTimeValue d:
                // Date-times print as quoted text in the round-trip "o" format under the invariant
                // culture.
                return Leaf(Tau.Quote(d.DateTime.ToString("o", CultureInfo.InvariantCulture)));
            case RecordValue r:
            {
                var items = new List<(string, Node)>();
                foreach (var (key, member) in r.Members)
                {
                    var node = await ToNode(member);
                    if (node is null)
                        return null;
                    // Keys that are not identifiers are quoted.
                    items.Add(((Tokenizer.IsIdentifier(key) ? key : Tau.Quote(key)) + ": ", node));
                }

                return Composite("{", "}", items);
            }
            default:
            {
                if (!value.IsSequence(out var sequence))
                    return null;

                var items = new List<(string, Node)>();
                await foreach (var item in sequence)
                {
                    var node = await ToNode(item);
                    if (node is null)
                        return null;
                    items.Add(("", node));
                }

                return Composite("[", "]", items);
            }
        }
    }

    private static Node Leaf(string text) => new(text, null, null, []);

    private static Node Composite(string open, string close, IReadOnlyList<(string Prefix, Node Item)> items)
    {
        var inner = string.Join(", ", items.Select(i => i.Prefix + i.Item.Flat));
        // Empty composites print as {} or []; records get spaces inside the braces ({ a: 1 })
        // while sequences do not ([1, 2]).
        var flat = items.Count == 0 ? open + close : open == "{" ? $"{{ {inner} }}" : $"[{inner}]";
        return new Node(flat, open, close, items);
    }

    private static void Layout(Node node, StringBuilder sb, int indent, int width)
    {
        // With no newline yet, LastIndexOf gives -1, so the column is the whole length written.
        var column = sb.Length - (sb.ToString().LastIndexOf('\n') + 1);
        // With width 10 at column 0, "[1, 2, 3, 4]" (12 characters) is broken, one item per line.
        // A leaf is always written flat, even when it is longer than the width.
        if (node.Open is null || node.Items.Count == 0 || column + node.Flat.Length <= width)
        {
            sb.Append(node.Flat);
            return;
        }

        sb.Append(node.Open);
        for (var i = 0; i < node.Items.Count; i++)
        {
            sb.Append('\n').Append(' ', indent + 2).Append(node.Items[i].Prefix);
            // The child is laid out after its indent and prefix, so its own fit test counts them
            // in its column.
            Layout(node.Items[i].Item, sb, indent + 2, width);
            if (i < node.Items.Count - 1)
                sb.Append(',');
        }

        // The closing bracket returns to the parent's indent, matching the line the opening
        // bracket started on.
        sb.Append('\n').Append(' ', indent).Append(node.Close);
    }
}
