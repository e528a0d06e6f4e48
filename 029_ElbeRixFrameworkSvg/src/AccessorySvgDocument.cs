/*
 * SvgDocument subclass whose X and Y overrides store their values in plain auto-properties.
 */
using Svg;

namespace ElbeRix.Framework.Svg
{
    public class AccessorySvgDocument : SvgDocument
    {
        public override SvgUnit X { get; set; }
        public override SvgUnit Y { get; set; }
    }
}
