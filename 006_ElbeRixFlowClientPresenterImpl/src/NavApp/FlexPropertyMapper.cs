/*
 * Splits a set of script-supplied properties into a layout style and the entries it does not
 * recognise. Map rewrites each key from kebab case to camel case. When the rewritten key is in the
 * recognised name set, Map folds the value into an immutable style record, starting from the
 * defaults and making one with-copy per key. Every other entry passes through under its original
 * key. The field parsers turn numbers or text into engine values, and text they do not understand
 * yields a default, Undefined or zero.
 */
using System.Text.RegularExpressions;
using Client.Shared.FlexboxEngine;
using Engine.Scripting2.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp;

/// <summary>
/// Maps camel-case scripting property names onto <see cref="FlexStyle"/>.
/// </summary>
internal static partial class FlexPropertyMapper
{
    /// <summary>
    /// Built once from the source-generated pattern and shared by every NormalizeKey call.
    /// </summary>
    private static readonly Regex KebabCaseMatchingRegex = HyphenAndLetterMatchingRegex();
    /// <summary>
    /// Membership is tested after normalisation, so "margin-left" counts as "marginLeft". The set
    /// uses the default case-sensitive string comparer, so "MarginLeft" is not found and goes to
    /// the residual dictionary.
    /// </summary>
    internal static readonly HashSet<string> FlexPropertyNames = new HashSet<string>
    {
        "direction", "flexDirection", "justifyContent", "alignContent", "alignItems", "alignSelf", "flexWrap",
        "overflow", "display", "flexGrow", "flexShrink", "flexBasis",
        "width", "height", "minWidth", "minHeight", "maxWidth", "maxHeight",
        "marginLeft", "marginTop", "marginRight", "marginBottom", "margin",
        "paddingLeft", "paddingTop", "paddingRight", "paddingBottom", "padding",
        "borderLeft", "borderTop", "borderRight", "borderBottom", "border",
        "left", "top", "right", "bottom",
        "position", "aspectRatio", "gap", "rowGap", "columnGap"
    };

    /// <summary>
    /// Splits <paramref name="properties"/> into a flex styling record, and residual properties.
    /// </summary>
    public static (FlexStyle Style,
        IReadOnlyDictionary<string, Value> Residual)
        Map(IReadOnlyDictionary<string, Value>
            properties)
    {
        Dictionary<string, Value> residual = new Dictionary<string, Value>();
        // Each recognised key replaces this value with a modified copy, so later keys build on
        // earlier ones. Where keys overlap, the dictionary's enumeration order decides the result:
        // "margin" seen after "marginLeft" overwrites all four edges, while the reverse order
        // keeps the left edge.
        var style = FlexStyleDefaults.Default;

        foreach (var (key, value) in properties)
        {
            var normalizedKey = NormalizeKey(key);

            if (FlexPropertyNames.Contains(normalizedKey))
            {
                // If a parser throws, the style stays as it was before this key. The key is then
                // dropped rather than added to the residual dictionary.
                try
                {
                    style = ApplyFlexProperty(style, normalizedKey, value);
                }
                catch
                {
                    // ignored
                }

                continue;
            }

            // Stores the original spelling, not the normalised one, so an unrecognised key such as
            // "on-click" comes back unchanged.
            residual[key] = value;
        }

        return (style, residual);
    }

    /// <summary>
    /// Each case returns a copy of the style with one field changed. The single-edge cases first
    /// copy the current edges, so the other sides survive, while "margin", "padding", "border" and
    /// "gap" replace every side at once. Any key not listed returns the style unchanged.
    /// </summary>
    private static FlexStyle ApplyFlexProperty(FlexStyle style, string key, Value value) =>
        key switch
        {
            "direction" => style with { Direction = ParseLayoutDirection(value) },
            "flexDirection" => style with { FlexDirection = ParseFlexDirection(value) },
            "justifyContent" => style with { JustifyContent = ParseJustifyContent(value) },
            "alignContent" => style with { AlignContent = ParseAlignItems(value, FlexStyleDefaults.Default.AlignContent) },
            "alignItems" => style with { AlignItems = ParseAlignItems(value, FlexStyleDefaults.Default.AlignItems) },
            "alignSelf" => style with { AlignSelf = ParseAlignItems(value, FlexStyleDefaults.Default.AlignSelf) },
            "flexWrap" => style with { FlexWrap = ParseWrap(value) },
            "overflow" => style with { Overflow = ParseOverflow(value) },
            "display" => style with { Display = ParseDisplay(value) },
            "flexGrow" => style with { FlexGrow = ParseFloat(value) },
            "flexShrink" => style with { FlexShrink = ParseFloat(value) },
            "flexBasis" => style with { FlexBasis = ParseDimensionValue(value) },

            "width" => style with { Width = ParseDimensionValue(value) },
            "height" => style with { Height = ParseDimensionValue(value) },
            "minWidth" => style with { MinWidth = ParseDimensionValue(value) },
            "minHeight" => style with { MinHeight = ParseDimensionValue(value) },
            "maxWidth" => style with { MaxWidth = ParseDimensionValue(value) },
            "maxHeight" => style with { MaxHeight = ParseDimensionValue(value) },

            "margin" => style with { Margin = FlexEdges.Uniform(ParseDimensionValue(value)) },
            "marginLeft" => style with
            {
                Margin = style.Margin with { Left = ParseDimensionValue(value) }
            },
            "marginTop" => style with
            {
                Margin = style.Margin with { Top = ParseDimensionValue(value) }
            },
            "marginRight" => style with
            {
                Margin = style.Margin with { Right = ParseDimensionValue(value) }
            },
            "marginBottom" => style with
            {
                Margin = style.Margin with { Bottom = ParseDimensionValue(value) }
            },

            "padding" => style with { Padding = FlexEdges.Uniform(ParseDimensionValue(value)) },
            "paddingLeft" => style with
            {
                Padding = style.Padding with { Left = ParseDimensionValue(value) }
            },
            "paddingTop" => style with
            {
                Padding = style.Padding with { Top = ParseDimensionValue(value) }
            },
            "paddingRight" => style with
            {
                Padding = style.Padding with { Right = ParseDimensionValue(value) }
            },
            "paddingBottom" => style with
            {
                Padding = style.Padding with { Bottom = ParseDimensionValue(value) }
            },

            "border" => style with { Border = FlexEdges.Uniform(ParseDimensionValue(value)) },
            "borderLeft" => style with
            {
                Border = style.Border with { Left = ParseDimensionValue(value) }
            },
            "borderTop" => style with
            {
                Border = style.Border with { Top = ParseDimensionValue(value) }
            },
            "borderRight" => style with
            {
                Border = style.Border with { Right = ParseDimensionValue(value) }
            },
            "borderBottom" => style with
            {
                Border = style.Border with { Bottom = ParseDimensionValue(value) }
            },

            "position" => style with { PositionType = ParsePositionType(value) },
            "left" => style with
            {
                Position = style.Position with { Left = ParseDimensionValue(value) }
            },
            "top" => style with
            {
                Position = style.Position with { Top = ParseDimensionValue(value) }
            },
            "right" => style with
            {
                Position = style.Position with { Right = ParseDimensionValue(value) }
            },
            "bottom" => style with
            {
                Position = style.Position with { Bottom = ParseDimensionValue(value) }
            },

            "aspectRatio" => style with { AspectRatio = ParseFloat(value) },
            "gap" => style with { Gap = ParseGap(value) },
            "rowGap" => style with { Gap = style.Gap with { Row = ParseDimensionValue(value) } },
            "columnGap" => style with { Gap = style.Gap with { Column = ParseDimensionValue(value) } },
            _ => style
        };

    /// <summary>
    /// Removes each hyphen and uppercases the word character after it, so "margin-left" becomes
    /// "marginLeft" and "row-gap" becomes "rowGap". Keys without hyphens are returned as they are,
    /// and a trailing hyphen is left alone.
    /// </summary>
    private static string NormalizeKey(string key)
    {
        // kebab-case aliases: margin-left -> marginLeft

        return KebabCaseMatchingRegex.Replace(key, m => m.Groups[1].Value.ToUpperInvariant());
    }

    /// <summary>
    /// Yields null when the value cannot be read as text; the parsers treat null the same as
    /// unknown text.
    /// </summary>
    private static string? ValueToString(Value value) => Coerce.AsText(value, out var s) ? s : null;

    /// <summary>
    /// Numbers become points directly, so 12 becomes Point(12). Other values are read as text, and
    /// null text becomes an empty string, which fails the number parse and gives Undefined.
    /// </summary>
    private static FlexValue ParseDimensionValue(Value value)
    {
        if (value.IsNumber(out var n))
            return FlexValue.Point((float)n);
        return ParseDimensionSpan((ValueToString(value) ?? "").AsSpan().Trim());
    }

    /// <summary>
    /// Checks run in a fixed order: "auto" in any letter case, then a "%" suffix, then an optional
    /// "px" suffix before a plain number. For example, "50%" gives Percent(50), "10PX" gives
    /// Point(10) and "abc" gives Undefined.
    /// </summary>
    private static FlexValue ParseDimensionSpan(ReadOnlySpan<char> s)
    {
        if (s.Equals("auto".AsSpan(), StringComparison.OrdinalIgnoreCase))
            return FlexValue.Auto;
        // Text such as "x%" fails this parse and falls through, then fails the number parse too
        // and ends as Undefined.
        if (s.EndsWith("%".AsSpan())
            && TryParseFloat(s[..^1], out var pct))
            return FlexValue.Percent(pct);

        var numberSpan = s.EndsWith("px".AsSpan(), StringComparison.OrdinalIgnoreCase)
            ? s[..^2]
            : s;
        return TryParseFloat(numberSpan, out var pt)
            ? FlexValue.Point(pt)
            : FlexValue.Undefined;
    }

    /// <summary>
    /// A number fills both arguments of FlexGap. Text is split at its first space: "4 8px" gives
    /// Point(4) then Point(8), and a single token is used for both. With "4 8 12", the second part
    /// "8 12" does not parse and becomes Undefined.
    /// </summary>
    private static FlexGap ParseGap(Value value)
    {
        if (value.IsNumber(out var n))
        {
            var v = FlexValue.Point((float)n);
            return new FlexGap(v, v);
        }

        var s = (ValueToString(value) ?? "").Trim();
        // The trimmed text can hold several spaces between tokens; the second slice is trimmed
        // again, so "4   8" still splits into 4 and 8.
        var sep = s.IndexOf(' ');

        if (sep >= 0)
        {
            var a = ParseDimensionSpan(s.AsSpan(0, sep).Trim());
            var b = ParseDimensionSpan(s.AsSpan(sep + 1).Trim());
            return new FlexGap(a, b);
        }

        var single = ParseDimensionSpan(s.AsSpan());
        return new FlexGap(single, single);
    }

    /// <summary>
    /// Unparseable or non-text values give 0 rather than the default, so "flexGrow: abc" sets
    /// growth to 0.
    /// </summary>
    private static float ParseFloat(Value value) =>
        value.IsNumber(out var n) ? (float)n : TryParseFloat((ValueToString(value) ?? "").AsSpan(), out var f) ? f : 0f;

    /// <summary>
    /// Invariant culture always uses '.' as the decimal point. NumberStyles.Any also allows a sign,
    /// surrounding whitespace, exponents and group separators, so "1e2" parses as 100 and "1,5"
    /// parses as 15.
    /// </summary>
    private static bool TryParseFloat(ReadOnlySpan<char> s, out float result) =>
        float.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture,
            out result);

    /// <summary>
    /// Matching ignores letter case and accepts both hyphenated and joined spellings. Unknown text
    /// or a non-text value gives the default value, not the style's current one, so a bad value
    /// resets a field set by an earlier key.
    /// </summary>
    private static FlexDirection ParseFlexDirection(Value value) =>
        ValueToString(value)?.ToLowerInvariant() switch
        {
            "column" => FlexDirection.Column,
            "column-reverse" or "columnreverse" => FlexDirection.ColumnReverse,
            "row" => FlexDirection.Row,
            "row-reverse" or "rowreverse" => FlexDirection.RowReverse,
            _ => FlexStyleDefaults.Default.FlexDirection
        };

    private static FlexJustify ParseJustifyContent(Value value) =>
        ValueToString(value)?.ToLowerInvariant() switch
        {
            "flex-start" or "flexstart" => FlexJustify.FlexStart,
            "center" => FlexJustify.Center,
            "flex-end" or "flexend" => FlexJustify.FlexEnd,
            "space-between" or "spacebetween" => FlexJustify.SpaceBetween,
            "space-around" or "spacearound" => FlexJustify.SpaceAround,
            _ => FlexStyleDefaults.Default.JustifyContent
        };

    /// <summary>
    /// The fallback comes from the caller because alignContent, alignItems and alignSelf each fall
    /// back to their own default field.
    /// </summary>
    private static FlexAlign ParseAlignItems(Value value, FlexAlign defaultValue) =>
        ValueToString(value)?.ToLowerInvariant() switch
        {
            "auto" => FlexAlign.Auto,
            "flex-start" or "flexstart" => FlexAlign.FlexStart,
            "center" => FlexAlign.Center,
            "flex-end" or "flexend" => FlexAlign.FlexEnd,
            "stretch" => FlexAlign.Stretch,
            "baseline" => FlexAlign.Baseline,
            "space-between" or "spacebetween" => FlexAlign.SpaceBetween,
            "space-around" or "spacearound" => FlexAlign.SpaceAround,
            _ => defaultValue
        };

    /// <summary>
    /// Accepts "nowrap" and "no-wrap" alike; "no-wrap" must be checked here because keys are
    /// normalised but values are not.
    /// </summary>
    private static FlexWrap ParseWrap(Value value) =>
        ValueToString(value)?.ToLowerInvariant() switch
        {
            "nowrap" or "no-wrap" => FlexWrap.NoWrap,
            "wrap" => FlexWrap.Wrap,
            "wrap-reverse" or "wrapreverse" => FlexWrap.WrapReverse,
            _ => FlexStyleDefaults.Default.FlexWrap
        };

    private static FlexOverflow ParseOverflow(Value value) =>
        ValueToString(value)?.ToLowerInvariant() switch
        {
            "visible" => FlexOverflow.Visible,
            "hidden" => FlexOverflow.Hidden,
            "scroll" => FlexOverflow.Scroll,
            _ => FlexStyleDefaults.Default.Overflow
        };

    private static FlexDisplay ParseDisplay(Value value) =>
        ValueToString(value)?.ToLowerInvariant() switch
        {
            "flex" => FlexDisplay.Flex,
            "none" => FlexDisplay.None,
            _ => FlexStyleDefaults.Default.Display
        };

    private static FlexPositionType ParsePositionType(Value value) =>
        ValueToString(value)?.ToLowerInvariant() switch
        {
            "relative" => FlexPositionType.Relative,
            "absolute" => FlexPositionType.Absolute,
            _ => FlexStyleDefaults.Default.PositionType
        };

    /// <summary>
    /// Reached by the "direction" key and sets the text layout direction, which is separate from
    /// the main-axis setting parsed by ParseFlexDirection.
    /// </summary>
    private static FlexLayoutDirection ParseLayoutDirection(Value value) =>
        ValueToString(value)?.ToLowerInvariant() switch
        {
            "ltr" => FlexLayoutDirection.Ltr,
            "rtl" => FlexLayoutDirection.Rtl,
            "inherit" => FlexLayoutDirection.Inherit,
            _ => FlexStyleDefaults.Default.Direction
        };

    /// <summary>
    /// Group 1 captures the single word character after the hyphen, which NormalizeKey then
    /// uppercases.
    /// </summary>
    [GeneratedRegex("-(\\w)", RegexOptions.Compiled)]
    private static partial Regex HyphenAndLetterMatchingRegex();
}
