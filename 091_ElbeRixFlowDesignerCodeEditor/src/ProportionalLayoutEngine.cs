/*
 * Lays out editor text in a proportional font and answers caret and hit-test questions about it.
 * DoLayout stores the text and rebuilds the Line list, either one line per line break or wrapped
 * to a character budget taken from the bounds width, and caches each line's pixel width. The query
 * methods find positions by adding up line text lengths from the top and measuring substrings with
 * NativeTextRenderer, so they expect DoLayout to have run and the text field to match the lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Text;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    internal class ProportionalLayoutEngine : IGlyphLayoutEngine, IDisposable
    {
        /// <summary>
        /// One laid-out line. Text keeps its trailing line break character when it has one, so line
        /// lengths add up to character indices. TrimmedWidth leaves out trailing whitespace in
        /// wrapped layout and equals Width otherwise.
        /// </summary>
        internal class Line
        {
            public Line(string text, int width, int trimmedWidth)
            {
                Text = text;
                Width = width;
                TrimmedWidth = trimmedWidth;
            }
            public string Text { get; private set; }
            public int Width { get; private set; }
            public int TrimmedWidth { get; private set; }
            public override string ToString()
            {
                return String.Format("Text = \"{0}\", Width = {1}", Text, Width);
            }
        }
        private readonly Font font;
        private readonly int lineHeight;
        /// <summary>
        /// The same list object the constructor receives and GetLines returns, so DoLayout's Clear
        /// and refill are visible to whoever else holds it.
        /// </summary>
        private readonly List<Line> lines;
        private readonly Control control;
        public ProportionalLayoutEngine(Font font, Control control)
            : this(font, control, new List<Line>())
        { }
        /// <summary>
        /// Text of the last DoLayout call; index queries compare against its length.
        /// </summary>
        private string text = "";

        public ProportionalLayoutEngine(Font font, Control control, List<Line> lines)
        {
            this.font = font;
            this.control = control;
            this.lines = lines;
            using (Graphics g = control.CreateGraphics())
            {
                using (var textRenderer = new NativeTextRenderer(g))
                {
                    // The height of this sample fixes LineHeight for the engine's lifetime, so a
                    // different font needs a new engine.
                    lineHeight = textRenderer.MeasureString("Ty", font).Height;
                }
            }
        }

        /// <summary>
        /// Walks the lines adding up text lengths until index falls inside one, then measures the
        /// prefix before it. With a first line of two letters plus a break (3 chars) and a second
        /// line "cd", index 4 lands at offset 1 of the second line and gives the width of "c" at y
        /// = LineHeight.
        /// </summary>
        public Point GetCharacterLocation(int index)
        {
            if (index == 0)
                return new Point(0, 0);
            if (index == text.Length)
                return new Point(lines.Last().Width, (lines.Count - 1) * LineHeight);

            int x = -1;
            int y = 0;
            int accumulatedCount = 0;
            int lineCount = 0;
            foreach (Line line in lines)
            {
                if (index < accumulatedCount + line.Text.Length)
                {
                    x = MeasureDisplayStringWidth(line.Text.Substring(0, index - accumulatedCount), font);
                    y = LineHeight * lineCount;
                    break;
                }
                lineCount++;
                accumulatedCount += line.Text.Length;
            }
            if (x == -1 && lines.Any() == true)
            {
                x = MeasureDisplayStringWidth(lines.Last().Text, font);
                y = LineHeight * (lines.Count - 1);
            }

            return new Point(x, y);
        }

        /// <summary>
        /// A line break character belongs to the line it ends, so the index right after it is on
        /// the next line; indices at or past the text length map to the last line.
        /// </summary>
        private int GetLineNumber(int index)
        {
            if (index == 0)
                return 0;
            if (index >= text.Length)
                return lines.Count - 1;

            int accumulatedCount = 0;
            int lineCount = 0;

            foreach (Line line in lines)
            {
                if (index < accumulatedCount + line.Text.Length)
                    return lineCount;

                lineCount++;
                accumulatedCount += line.Text.Length;
            }
            return lineCount;
        }

        /// <summary>
        /// Yields one rectangle per touched line: start x to end x on a single line, otherwise
        /// start x to line width, whole middle lines, then 0 to end x. Middle and last rectangles
        /// are at least 4 px wide so empty lines still show. A range ending just after a break ends
        /// on the next line, giving a stub there. Rectangles are built when enumerated, against the
        /// layout current then.
        /// </summary>
        public IEnumerable<Rectangle> GetRangeBoundingBoxes(int start, int length)
        {
            int startLineNum = GetLineNumber(start);
            int endLineNum = GetLineNumber(start + length);
            if (startLineNum == endLineNum)
            {
                Point startLoc = GetCharacterLocation(start);
                Point endLoc = GetCharacterLocation(start + length);
                yield return new Rectangle(startLoc.X, startLoc.Y, endLoc.X - startLoc.X, LineHeight);
            }
            else
            {
                Point startLoc = GetCharacterLocation(start);
                yield return new Rectangle(startLoc.X, startLoc.Y, lines[startLineNum].Width - startLoc.X, LineHeight);
                for (int i = startLineNum + 1; i <= endLineNum - 1; i++)
                {
                    yield return new Rectangle(0, i * LineHeight, Math.Max(lines[i].Width, 4), LineHeight);
                }
                Point endLoc = GetCharacterLocation(start + length);
                yield return new Rectangle(0, endLineNum * LineHeight, Math.Max(endLoc.X, 4), LineHeight);
            }
        }

        public int TotalHeight
        {
            get
            {
                return LineHeight * lines.Count;
            }
        }

        public int LineHeight
        {
            get
            {
                return lineHeight;
            }
        }

        public int LineCount
        {
            get
            {
                return lines.Count;
            }
        }

        public int GetLineWidth(int linennum)
        {
            return lines[linennum].Width;
        }

        public int GetTrimmedLineWidth(int linennum)
        {
            return lines[linennum].TrimmedWidth;
        }

        private int GetLineStartIndex(int linenum)
        {
            if (linenum == 0)
                return 0;

            return lines.Take(linenum).Sum(l => l.Text.Length);
        }

        /// <summary>
        /// Last caret position on the line: before its trailing break if it has one, else after its
        /// last character; a line of two letters plus a break gives 2, an empty line its own start.
        /// </summary>
        private int GetLineEndIndex(int linenum)
        {
            string text = lines[linenum].Text;
            if (text.Length == 0)
                return lines.Take(linenum + 1).Sum(l => l.Text.Length);

            if (text[text.Length - 1] == CodeEditorControl.LinebreakChar)
                return lines.Take(linenum + 1).Sum(l => l.Text.Length) - 1;

            return lines.Take(linenum + 1).Sum(l => l.Text.Length);
        }

        /// <summary>
        /// Y picks the line, X at or past the line's measured width snaps to the line end,
        /// otherwise prefixes are measured one character longer at a time.
        /// </summary>
        public int GetCharacterIndexAtPoint(Point point)
        {
            string inputText = text ?? "";

            if (inputText.Length == 0)
                return 0;
            if (point.Y >= TotalHeight)
                return inputText.Length;

            int lineNum = 0;
            if (lines.Count == 0)
            {
                if (point.Y > LineHeight)
                    return inputText.Length;

                lineNum = 0;
            }
            else
            {
                lineNum = Math.Max((int)((float)point.Y / (lines.Count * LineHeight) * lines.Count), 0);
            }

            int stringWidth = GetStringWidth(lines[lineNum].Text);
            if (point.X >= stringWidth)
            {
                return GetLineEndIndex(lineNum);
            }

            int lineSubstrWidth = 0;
            string line = lines[lineNum].Text;
            int startIndex = lines.Take(lineNum).Sum(l => l.Text.Length);
            // Picks the side of the character nearer to X: with prefix widths 8 and 16 and X = 13,
            // 13 is more than half of the 8 px character past 8, so the index after it is
            // returned.
            for (int i = 1; i < line.Length; i++)
            {
                int substrWidth = GetSubstringWidth(line, i);
                if (point.X < substrWidth)
                {
                    int halfwayPoint = substrWidth - lineSubstrWidth;
                    if (point.X - lineSubstrWidth > halfwayPoint / 2)
                        return startIndex + i;
                    else
                        return startIndex + i - 1;
                }
                lineSubstrWidth = substrWidth;
            }
            // Reached when X lies past every measured prefix; the last character is never
            // measured, and its index (before a trailing break) is returned.
            return startIndex + line.Length - 1;
        }


        public int GetIndexAtLine(int index)
        {
            int linenum = GetLineNumber(index);
            int accumulatedCount = lines.Take(linenum).Sum(l => l.Text.Length);

            return index - accumulatedCount;
        }

        /// <summary>
        /// Moves the caret up one line keeping its column, with wantedMax used as a column to
        /// restore as far as the line allows. A column past the upper line's end clamps to that
        /// end; on the first line the result is 0.
        /// </summary>
        public int FindIndexAbove(int index, int wantedMax)
        {
            int linenum = GetLineNumber(index);
            int currentLineIndex = GetIndexAtLine(index);

            if (linenum == 0)
                return 0;

            int aboveLineStartIndex = lines.Take(linenum - 1).Sum(l => l.Text.Length);
            int aboveLineEndIndex = GetLineEndIndex(linenum - 1);
            if (aboveLineEndIndex < aboveLineStartIndex + currentLineIndex)
                return aboveLineEndIndex;

            if (wantedMax > currentLineIndex)
                return Math.Min(aboveLineStartIndex + wantedMax, aboveLineEndIndex);

            return aboveLineStartIndex + currentLineIndex;
        }

        /// <summary>
        /// Mirror of FindIndexAbove; on the last line the result is the text length.
        /// </summary>
        public int FindIndexBelow(int index, int wantedMax)
        {
            int linenum = GetLineNumber(index);
            int currentLineIndex = GetIndexAtLine(index);

            if (linenum == lines.Count - 1)
                return text.Length;

            int belowLineStartIndex = lines.Take(linenum + 1).Sum(l => l.Text.Length);
            int belowLineEndIndex = GetLineEndIndex(linenum + 1);
            if (belowLineEndIndex < belowLineStartIndex + currentLineIndex)
                return belowLineEndIndex;

            if (wantedMax > currentLineIndex)
                return Math.Min(belowLineStartIndex + wantedMax, belowLineEndIndex);

            return belowLineStartIndex + currentLineIndex;
        }

        public int FindLineStartIndex(int index)
        {
            return GetLineStartIndex(GetLineNumber(index));
        }

        public int FindLineEndIndex(int index)
        {
            return GetLineEndIndex(GetLineNumber(index));
        }

        public List<Line> GetLines()
        {
            return lines;
        }

        private int GetStringWidth(string inputText, bool measureTrailingSpaces = true)
        {
            return MeasureDisplayStringWidth(inputText, this.font, measureTrailingSpaces);
        }

        private int GetSubstringWidth(string inputText, int length)
        {
            return MeasureDisplayStringWidth(inputText.Substring(0, length), this.font);
        }

        /// <summary>
        /// Line break characters are stripped from both ends so they are never measured. Each call
        /// creates and disposes its own Graphics and renderer.
        /// </summary>
        private int MeasureDisplayStringWidth(string text, Font font, bool measureTrailingSpaces = true)
        {
            if (String.IsNullOrEmpty(text))
                return 0;
            if (!measureTrailingSpaces)
                text = text.TrimEnd();

            text = text.Trim(CodeEditorControl.LinebreakChar);
            using (Graphics g = control.CreateGraphics())
            {
                using (var textRenderer = new NativeTextRenderer(g))
                {
                    Size size = textRenderer.MeasureString(text, font);
                    return size.Width;
                }
            }
        }

        /// <summary>
        /// Text is stored before layout so index queries use the same text as the new lines.
        /// </summary>
        public void DoLayout(string inputText, Rectangle bounds, bool wrap)
        {
            if (inputText == null)
                throw new ArgumentNullException("text");

            text = inputText;
            if (wrap)
            {
                DoLayoutWithWrapping(inputText, bounds);
            }
            else
            {
                DoLayoutNoWrapping(inputText);
            }
        }

        /// <summary>
        /// Every piece, the last included, gets the break re-appended: a, break, b gives "a"+break
        /// and "b"+break. Text without a break is one line, even when empty.
        /// </summary>
        private void DoLayoutNoWrapping(string inputText)
        {
            lines.Clear();
            if (inputText.Contains(CodeEditorControl.LinebreakChar))
            {
                lines.AddRange(
                    inputText.Split(CodeEditorControl.LinebreakChar)
                        .Select(l => l + CodeEditorControl.LinebreakChar)
                        .Select(l => new { Text = l, Width = GetStringWidth(l) })
                        .Select(l => new Line(l.Text, l.Width, l.Width))
                    );
            }
            else
            {
                int width = GetStringWidth(inputText);
                this.lines.Add(new Line(inputText, width, width));
            }
        }

        /// <summary>
        /// Appends M characters until the run's width reaches the bounds width and returns one
        /// less. With a 10 px M and width 35, runs of 10, 20, 30, 40 px are measured and 3 is
        /// returned; a width of zero or less gives -1.
        /// </summary>
        private int CalculateLineCharacterCount(Rectangle bounds)
        {
            var builder = new StringBuilder();
            int widthSum = 0;

            while (widthSum < bounds.Width)
            {
                builder.Append("M");
                widthSum = GetStringWidth(builder.ToString(), true);
            }
            return builder.Length - 1;
        }

        /// <summary>
        /// Wraps by character count, not pixels. Paragraphs are cut at breaks into pieces:
        /// non-whitespace runs, single whitespace characters, and the break closing the paragraph,
        /// so ab cd, break, x becomes [ab, space, cd, break] and [x]. Text ending in a break leaves
        /// an empty last paragraph and line.
        /// </summary>
        private void DoLayoutWithWrapping(string inputText, Rectangle bounds)
        {
            lines.Clear();
            if (inputText.Length == 0)
            {
                lines.Add(new Line("", 0, 0));
                return;
            }

            int maxLineCharacters = CalculateLineCharacterCount(bounds);
            
            List<List<string>> words = new List<List<string>>();
            words.Add(new List<string>());
            StringBuilder builder = new StringBuilder();
            bool wordIsAllLetters = false;
            foreach (char c in inputText)
            {
                if (c == CodeEditorControl.LinebreakChar)
                {
                    if (builder.Length > 0)
                    {
                        words.Last().Add(builder.ToString());
                        builder.Clear();
                    }
                    wordIsAllLetters = false;
                    builder.Append(c);
                    words.Last().Add(builder.ToString());
                    builder.Clear();
                    words.Add(new List<string>());
                }
                else if (Char.IsWhiteSpace(c))
                {
                    wordIsAllLetters = false;
                    if (builder.Length > 0)
                        words.Last().Add(builder.ToString());
                    builder.Clear();
                    builder.Append(c);
                }
                else 
                {
                    // The flag marks that the builder holds a non-whitespace run, so a pending
                    // whitespace piece is flushed first.
                    if (wordIsAllLetters == false)
                    {
                        if (builder.Length > 0)
                        {
                            words.Last().Add(builder.ToString());
                            builder.Clear();
                        }
                        wordIsAllLetters = true;
                    }
                    builder.Append(c);
                }
            }
            if (builder.Length > 0)
                words.Last().Add(builder.ToString());

            foreach(var lineWords in words)
            {
                string line = lineWords.Any() ? lineWords.Aggregate((sum, next) => sum + next) : "";

                if (line.Length <= maxLineCharacters || lineWords.Count == 1)
                {
                    lines.Add(new Line(line, GetStringWidth(line), GetStringWidth(line, measureTrailingSpaces: false)));
                    continue;
                }

                var cutWords = new List<string>();
                var retryWords = new List<string>(lineWords);
                do
                {
                    // Trailing whitespace pieces are not counted, so a line may exceed the budget
                    // by them. With budget 5 and ab, space, cd, space, ef (8 chars), ef moves on
                    // and the lines become "ab cd " and "ef". Pieces are never empty, so x[0]
                    // exists.
                    var characterCount = retryWords.AsEnumerable().Reverse().SkipWhile(x => Char.IsWhiteSpace(x[0])).Sum(x => x.Length);
                    while (characterCount > maxLineCharacters)
                    {
                        // A single piece longer than the budget stays whole on its own line.
                        if (retryWords.Count == 1) break;
                        var lastWord = retryWords.Last();
                        cutWords.Insert(0, lastWord);
                        retryWords.RemoveAt(retryWords.Count - 1);
                        characterCount = retryWords.AsEnumerable().Reverse().SkipWhile(x => Char.IsWhiteSpace(x[0])).Sum(x => x.Length);
                    }

                    string retryLine = retryWords.Aggregate((sum, next) => sum + next);
                    lines.Add(new Line(retryLine, GetStringWidth(retryLine), GetStringWidth(retryLine, measureTrailingSpaces: false)));
                    retryWords.Clear();
                    retryWords.AddRange(cutWords);
                    cutWords.Clear();
                }
                while (retryWords.Any());
            }
        }

        /// <summary>
        /// Nothing to release: measurements dispose their own Graphics.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
