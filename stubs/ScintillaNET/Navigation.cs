// Part of the ScintillaNET stand-in (see Scintilla.cs): the members the database command editor (079) calls to
// find text, move the caret to a line or position, follow selection changes and mark ranges with indicators (the
// marks are kept on the ranges, not drawn).
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ScintillaNET
{
    public partial class Scintilla : System.ComponentModel.ISupportInitialize
    {
        private int lastSelectionStart = -1, lastSelectionLength = -1;

        public FindReplace FindReplace => new FindReplace(this);
        public GoTo GoTo => new GoTo(this);
        public IndicatorCollection Indicators { get; } = new IndicatorCollection();

        /// <summary>Raised when the caret or the selection moved.</summary>
        public event System.EventHandler SelectionChanged;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public Range GetRange(int startPosition, int endPosition) => new Range(startPosition, endPosition, this);

        /// <summary>The 0-based column of a position on its line.</summary>
        public int GetColumn(int position) => position - LineStart(LineFromPosition(position));

        /// <summary>The 0-based line of a position (counted here: Mono's text box counts its lines from 1).</summary>
        internal int LineFromPosition(int position) => Text.Substring(0, System.Math.Min(position, TextLength)).Count(c => c == '\n');

        /// <summary>The position a 0-based line starts at, or -1 past the last line.</summary>
        internal int LineStart(int line)
        {
            var start = 0;
            for (var i = 0; i < line; i++)
            {
                start = Text.IndexOf('\n', start) + 1;
                if (start == 0) return -1;
            }
            return start;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            CheckSelection();
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            CheckSelection();
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            CheckSelection();
        }

        internal void CheckSelection()
        {
            if (SelectionStart == lastSelectionStart && SelectionLength == lastSelectionLength) return;
            lastSelectionStart = SelectionStart;
            lastSelectionLength = SelectionLength;
            SelectionChanged?.Invoke(this, System.EventArgs.Empty);
        }
    }

    public class Line
    {
        public int Number { get; internal set; }
        public int StartPosition { get; internal set; }
    }

    public class Range
    {
        private readonly Scintilla owner;

        public Range(int start, int end, Scintilla scintilla)
        {
            Start = start;
            End = end;
            owner = scintilla;
        }

        public int Start { get; }
        public int End { get; }
        public string Text => owner.Text.Substring(Start, End - Start);
        public Line StartingLine
        {
            get
            {
                var number = owner.LineFromPosition(Start);
                return new Line { Number = number, StartPosition = owner.LineStart(number) };
            }
        }

        /// <summary>Indicator number to value; kept, not drawn.</summary>
        public Dictionary<int, int> Indicators { get; } = new Dictionary<int, int>();

        public void SetIndicator(int indicator, int value) => Indicators[indicator] = value;
    }

    public class FindReplace
    {
        private readonly Scintilla owner;
        internal FindReplace(Scintilla owner) => this.owner = owner;

        /// <summary>Each place in the range where the text occurs (case-insensitive).</summary>
        public IEnumerable<Range> FindAll(Range range, string searchString)
        {
            var text = owner.Text;
            var end = System.Math.Min(range.End, text.Length);
            for (var i = text.IndexOf(searchString, range.Start, System.StringComparison.OrdinalIgnoreCase);
                 i >= 0 && i + searchString.Length <= end;
                 i = text.IndexOf(searchString, i + 1, System.StringComparison.OrdinalIgnoreCase))
            {
                yield return new Range(i, i + searchString.Length, owner);
            }
        }
    }

    public class GoTo
    {
        private readonly Scintilla owner;
        internal GoTo(Scintilla owner) => this.owner = owner;

        public void Line(int number)
        {
            var start = owner.LineStart(number);
            Position(start < 0 ? owner.TextLength : start);
        }

        public void Position(int position)
        {
            owner.SelectionStart = System.Math.Max(0, System.Math.Min(position, owner.TextLength));
            owner.SelectionLength = 0;
            owner.ScrollToCaret();
            owner.CheckSelection();
        }
    }

    public class Indicator
    {
        public Color Color { get; set; }
    }

    public class IndicatorCollection
    {
        private readonly Dictionary<int, Indicator> indicators = new Dictionary<int, Indicator>();
        public Indicator this[int index] => indicators.TryGetValue(index, out var i) ? i : indicators[index] = new Indicator();
    }
}
