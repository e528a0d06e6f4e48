using System;
using System.Linq;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    //
    // Summary:
    //     Specifies formatting options for text.
    [Flags]
    public enum TextFormatFlags2 : uint
    {
        //
        // Summary:
        //     Default text output.
        Default = 0u,
        //
        // Summary:
        //     Centers text horizontally in the drawing area.
        Center = 1u,
        //
        // Summary:
        //     Aligns text to the right.
        Right = 2u,
        //
        // Summary:
        //     Centers text vertically (single line only).
        VCenter = 4u,
        //
        // Summary:
        //     Justifies the text to the bottom of the bounding rectangle. This value is used
        //     only with the System.Windows.Forms.TextFormatFlags.SingleLine value.
        Bottom = 8u,
        //
        // Summary:
        //     Wraps text that extends past the end of the line to the next line.
        WordBreak = 16u,
        //
        // Summary:
        //     Draws text on a single line only.
        SingleLine = 32u,
        //
        // Summary:
        //     Expands tab characters. The default number of characters per tab is eight. The
        //     System.Windows.Forms.TextFormatFlags.ExpandTabs value is ignored if the System.Windows.Forms.TextFormatFlags.NoPrefix
        //     value is also specified.
        ExpandTabs = 64u,
        //
        // Summary:
        //     Sets the default tab stops to one every eight average-size characters. To set
        //     other tab stops, use TextFormatFlags.TabStop.
        TabStop = 128u,
        //
        // Summary:
        //     Does not clip characters to conform to the bounding rectangle. Portions of characters
        //     might be drawn above or below the rectangle.
        NoClip = 256u,
        //
        // Summary:
        //     Includes the font external leading in line height. Typically, external leading
        //     is not included in the height of a line of text.
        ExternalLeading = 512u,
        //
        // Summary:
        //     Determines the width and height of the bounding rectangle required by the text
        //     using the specified font. Multiple lines are taken into account when calculating
        //     the width and height.
        CalcRect = 1024u,
        //
        // Summary:
        //     Prevents the ampersand (&) character from being interpreted as an accelerator
        //     prefix character.
        NoPrefix = 2048u,
        //
        // Summary:
        //     Text is running in an internal context. It is ignored if the application is not
        //     BiDi-enabled.
        Internal = 4096u,
        //
        // Summary:
        //     Uses the system-font metrics for multiline text. This formatting option forces
        //     Label to display multiline text, even if the height of the bounding rectangle
        //     is too small to display any lines.
        EditControl = 8192u,
        //
        // Summary:
        //     Shortens a path string to fit within the given bounding rectangle using ellipsis
        //     (...) characters.
        PathEllipsis = 16384u,
        //
        // Summary:
        //     Truncates text that extends past the end of the line and appends ellipsis (...)
        //     characters, if needed. Word breaking is used if only part of the last word can
        //     fit on the line.
        EndEllipsis = 32768u,
        //
        // Summary:
        //     Changes a word that extends past the end of the line to hyphenate if a preferred
        //     hyphenation point exists. Otherwise, the word is truncated and appended with
        //     ellipsis (...).
        ModifyString = 65536u,
        //
        // Summary:
        //     Equivalent to an LRE-PDF pair, which indicates that the text should be treated
        //     as left-to-right.
        RtlReading = 131072u,
        //
        // Summary:
        //     Shortens words, if necessary, at the end of the line to fit the remainder of
        //     the last word and append ellipsis (...). Word breaking is used if more than one
        //     word fits on a line.
        WordEllipsis = 262144u,
        //
        // Summary:
        //     Set this flag if you want to suppress the extra word wrapping at the edge of
        //     full width characters.
        NoFullWidthCharBreak = 524288u,
        //
        // Summary:
        //     Removes the effect of the ampersand (&) prefix character. Ampersands will be
        //     drawn as-is when rendered.
        HidePrefix = 1048576u,
        //
        // Summary:
        //     Draws only an underline under a character preceded by the ampersand (&) prefix
        //     character. The remainder of the prefix is not drawn. To produce an actual ampersand
        //     character, use a double ampersand (&&).
        ProfixOnly = 2097152u
    }
}
