/*
 * Declares the text layout operations an editor needs: laying out a string inside a rectangle,
 * with optional wrapping, and converting between character indices, points, lines and the bounding
 * boxes of a range. It is disposable and exposes its lines as ProportionalLayoutEngine.Line
 * values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    internal interface IGlyphLayoutEngine : IDisposable
    {
        void DoLayout(string text, Rectangle bounds, bool wrap);
        Point GetCharacterLocation(int index);
        int GetCharacterIndexAtPoint(Point point);
        IEnumerable<Rectangle> GetRangeBoundingBoxes(int start, int length);
        int LineHeight { get; }
        int LineCount { get; }
        int GetLineWidth(int index);
        int GetTrimmedLineWidth(int index);
        int GetIndexAtLine(int index);
        int FindIndexAbove(int index, int wantedMax);
        int FindIndexBelow(int index, int wantedMax);
        int FindLineStartIndex(int index);
        int FindLineEndIndex(int index);
        List<ProportionalLayoutEngine.Line> GetLines();
    }
}
