/*
 * Parses a scripting value into an optional image source that holds either binary data or a
 * non-empty text URL, keeping the value it came from. Parse accepts a bare binary or text value,
 * or a record with a "binary" or "url" field, and checks binary first. Anything else, including
 * null and empty text, yields the shared Empty instance. TryGetUrl exposes only the text branch,
 * and ToValue returns the kept value, or a null value when nothing was parsed.
 */
using System.Diagnostics.CodeAnalysis;
using Engine.Scripting2.Runtime;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.UI;

public class DisplayImageSource : ITypeConvertable
{
    private readonly IMaybe<Either<DisplayBinaryValue, DisplayTextValue>> _value = Actually.No<Either<DisplayBinaryValue, DisplayTextValue>>();

    private DisplayImageSource()
    {
    }

    private DisplayImageSource(Either<DisplayBinaryValue, DisplayTextValue> source)
    {
        _value = new Some<Either<DisplayBinaryValue, DisplayTextValue>>(source);
    }

    public static DisplayImageSource Parse(Value result)
    {
        if (result is null)
        {
            return Empty;
        }

        if (result.IsBinary(out var binary))
        {
            return new DisplayImageSource(new Either<DisplayBinaryValue, DisplayTextValue>(new DisplayBinaryValue(result, binary)));
        }

        if (result.IsText(out var text))
        {
            if (string.IsNullOrEmpty(text))
            {
                return Empty;
            }

            return new DisplayImageSource(new Either<DisplayBinaryValue, DisplayTextValue>(new DisplayTextValue(result, text)));
        }

        if (result.IsRecord(out var record))
        {
            // A record with both fields resolves to binary. The kept value is the field's value,
            // not the whole record, so ToValue later returns just that field.
            if (record.TryGetValue("binary", out var possibleBinary) && possibleBinary.IsBinary(out var parsedBinary))
            {
                return new DisplayImageSource(new Either<DisplayBinaryValue, DisplayTextValue>(new DisplayBinaryValue(possibleBinary, parsedBinary)));
            }

            if (record.TryGetValue("url", out var possibleUrl) && possibleUrl.IsText(out var url))
            {
                if (string.IsNullOrEmpty(url))
                {
                    return Empty;
                }

                return new DisplayImageSource(new Either<DisplayBinaryValue, DisplayTextValue>(new DisplayTextValue(possibleUrl, url)));
            }
        }

        return Empty;
    }

    /// <summary>
    /// Compares against the shared Empty instance, which Parse returns for every input it cannot
    /// use.
    /// </summary>
    public bool IsEmpty() => Equals(Empty);
    public bool TryGetUrl([NotNullWhen(true)] out string? url)
    {
        if (_value.TryGetValue(out var value) && value.Right().TryGetValue(out var text))
        {
            url = text.Text;
            return true;
        }

        url = null;
        return false;
    }

    public Value ToValue()
    {
        if (_value.TryGetValue(out var value))
        {
            return value.Match(bin => bin.Value, str => str.Value);
        }

        return ValueFactory.Instance.Null();
    }

    private sealed record DisplayBinaryValue(Value Value, Binary Binary);

    private sealed record DisplayTextValue(Value Value, string Text);

    public static readonly DisplayImageSource Empty = new DisplayImageSource();
}
