/*
 * Implements a WinForms control for editing code. It stores the text as a string with '\r' line
 * breaks, a selection given as a start plus a signed length, and a token list from an ITokenizer
 * that must cover the text without gaps. Typed edits go through Insert, Backspace or Delete. Each
 * of these pushes an undo snapshot, rebuilds the text, retokenizes (quickly on the UI thread and
 * fully in the background when a quick tokenizer is set) and lays the text out again with the
 * glyph layout engine. Painting draws the tokens, selection, matched braces, delayed error
 * underlines, overflow marks and a custom scrollbar, all shifted by the scroll offsets. The mouse
 * and key handlers drive selection, scrolling, the autocomplete popups built from token
 * suggestions, and a modal popup editor.
 */
using ElbeRix.Flow.Designer.CodeEditor.Properties;
using ElbeRix.Framework.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Media;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    /// <summary>
    /// Text, selection, tokens and layout live in separate fields that must stay in step. SetText
    /// replaces the text and reruns layout, and SetTokenizedText replaces the tokens and clears the
    /// rectangle cache. The selection setters repaint, rematch braces and scroll the caret into
    /// view.
    /// </summary>
    public class CodeEditorControl : Control, ITextContainer
    {
        /// <summary>
        /// Carries the string passed to Insert to TextInserted handlers, or an empty string after
        /// Backspace.
        /// </summary>
        public class TextInsertedEventArgs : EventArgs
        {
            public string Text { get; set; }
        }

        #region Static

        /// <summary>
        /// The only character that separates lines in the stored text. NormalizeLinebreaks turns
        /// every CR, LF, CRLF or LFCR into it before the text is kept.
        /// </summary>
        static char linebreakChar = '\r';

        /// <summary>
        /// Maps each opening brace to its closing partner. UpdateBraceMatching uses ContainsKey on
        /// it to decide whether the character right of the caret is an opening brace.
        /// </summary>
        static Dictionary<char, char> openingBraceCousins = new Dictionary<char, char>
                                                                {
                                                                    { '(', ')' },
                                                                    { '[', ']' },
                                                                    { '{', '}' },
                                                                };

        /// <summary>
        /// The reverse map, used to recognise a closing brace left of the caret and to find which
        /// opening brace to look for.
        /// </summary>
        static Dictionary<char, char> closingBraceCousins = new Dictionary<char, char>
                                                                {
                                                                    { ')', '(' },
                                                                    { ']', '[' },
                                                                    { '}', '{' },
                                                                };

        /// <summary>
        /// Black at alpha 25, so the highlight darkens the two matched braces without hiding them.
        /// </summary>
        static Brush braceMatchingBrush = new SolidBrush(Color.FromArgb(25, Color.Black));
        
        #endregion

        #region Fields
        bool isEditable = true;

        /// <summary>
        /// Positions of a matched brace pair, or -1 when nothing is matched. OnPaint highlights
        /// them only when both are set.
        /// </summary>
        int braceMatchIndex1 = -1;
        int braceMatchIndex2 = -1;

        /// <summary>
        /// Held already normalized, so it has only '\r' line breaks and no tab characters. It is
        /// null until first set, and TextLength reports 0 for null.
        /// </summary>
        string text;
        int selectionStart;
        /// <summary>
        /// Signed. A negative length means the selection runs backwards from selectionStart, for
        /// example after Shift+Left, so SelectionEnd can lie before SelectionStart.
        /// </summary>
        int selectionLength;
        readonly int margin = 4;
        readonly int scrollbarWidth = 12;
        readonly int overflowIndicatorMargin = 3;
        /// <summary>
        /// Autocomplete opens 600 ms after the caret last moved. The resize timer below retokenizes
        /// and reruns layout 600 ms after the last size change.
        /// </summary>
        readonly Timer autocompleteTimer = new Timer { Interval = 600 };
        readonly Pen errorPen = new Pen(Brushes.Red, 1) { DashStyle = DashStyle.Dash };
        readonly Timer resizeTimer = new Timer { Interval = 600 };
        /// <summary>
        /// The last error range SetToolTip saw. It is kept across calls so that moving within one
        /// error doesn't show the same tooltip again.
        /// </summary>
        IErrorRange previousErrorRange = null;
        /// <summary>
        /// Character index under the mouse at the last tooltip check. The tooltip is only
        /// recomputed when this changes.
        /// </summary>
        int prevChar = 0;

        /// <summary>
        /// Both stacks hold full-text snapshots with a selection. RecordUndo and PushRedo cap each
        /// at editHistorySize entries.
        /// </summary>
        Stack<UndoItem> undoStack = new Stack<UndoItem>();
        Stack<UndoItem> redoStack = new Stack<UndoItem>();
        readonly int editHistorySize = 20;

        /// <summary>
        /// Its interval is set in the constructor from the system caret blink time.
        /// </summary>
        readonly Timer caretTimer = new Timer();

        bool wrap;
        /// <summary>
        /// Text index where the current autocomplete popup was opened. The text from here to the
        /// caret is the filter prefix, and it is what an accepted item replaces.
        /// </summary>
        int autocompleteActivationIndex;
        AutocompleteWindow autocompleteWindow;
        IList<AutocompleteListItem> autocompleteItems;

        // Reset on change, and will show overflow marks again
        bool shouldPaintErrorIndicator;

        ITokenizer tokenizer = new WordTokenizer();
        bool isMouseSelecting;
        bool isScrolling;
        MouseSelectionMode mouseSelectionMode;
        /// <summary>
        /// Set after a paste. The next scrollbar paint consumes it to reload ScrollerDelta.
        /// </summary>
        bool isPasted = false;
        /// <summary>
        /// Total delta of the last scrollbar drag. It is loaded into ScrollerDelta when the next
        /// drag starts, so the drag continues from where the thumb stopped.
        /// </summary>
        int? mouseDelta = null;
        /// <summary>
        /// Bounds of the word selected by a double click. Token-mode dragging always keeps this
        /// range inside the selection.
        /// </summary>
        int initialSelectionStart;
        int initialSelectionEnd;

        Point lastMouseDownPoint;
        Rectangle lastMouseDownDoubleClickRect;
        /// <summary>
        /// TickCount of the last double click, or null when there is none. A press within the
        /// double-click time after it counts as a triple click.
        /// </summary>
        long? lastDoubleClickTicks;
        long lastMouseDownTicks;

        /// <summary>
        /// Value from the layout engine's GetIndexAtLine for the caret. It is passed to
        /// FindIndexAbove and FindIndexBelow when the caret moves between lines.
        /// </summary>
        int lineHoppingIndex;

        /// <summary>
        /// Token rectangles without scroll applied, keyed by token. The cache is cleared whenever
        /// the token list is replaced.
        /// </summary>
        readonly Dictionary<IToken, Rectangle> tokenRectangles = new Dictionary<IToken, Rectangle>();
        readonly ToolTip tooltip = new ToolTip();

        IGlyphLayoutEngine glyphLayoutEngine;
        List<IToken> currentTokens;
        List<IErrorRange> currentErrorRanges;

        /// <summary>
        /// Pixel scroll offsets. They are subtracted from layout coordinates when painting and
        /// added back when hit-testing.
        /// </summary>
        int hScrollOffset;
        int vScrollOffset;
        Point MouseDownLocation;
        bool isOverScroller = false;
        /// <summary>
        /// Countdown after the last edit, at the end of which error underlines come back and
        /// TypingStopped fires.
        /// </summary>
        private readonly Timer typingTimer = new Timer() { Interval = 750 };
        /// <summary>
        /// Whether the caret is drawn in the current blink phase.
        /// </summary>
        bool blink;

        #endregion

        /// <summary>
        /// When true, and the control is single-line and editable, an expand button is painted at
        /// the top right and clicking it opens the popup editor. F11 also opens the editor, with no
        /// multiline check.
        /// </summary>
        public bool SupportsFlowScriptPopUp{ get; set; } = true;

        #region Constructors

        public CodeEditorControl()
        {
            // UserPaint with AllPaintingInWmPaint and DoubleBuffer makes OnPaint draw the whole
            // control into an off-screen buffer, and ResizeRedraw repaints it on every resize.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, true);

            Cursor = Cursors.IBeam;

            // Assigning Font already runs the Font setter. That setter builds a layout engine and
            // tokenizes the empty text, so currentTokens is set before construction finishes.
            Font = new Font("Courier", 10);

            HasBorder = true;

            resizeTimer.Tick += new EventHandler(resizeTimer_Tick);

            // Falls back to 530 ms when the system reports no positive caret blink time.
            caretTimer.Interval = System.Windows.Forms.SystemInformation.CaretBlinkTime > 0 ? System.Windows.Forms.SystemInformation.CaretBlinkTime : 530;
            caretTimer.Tick += new EventHandler(CaretTimer_Tick);

            typingTimer.Tick += new EventHandler(TypingTimer_Tick);

            // Replaces the engine the Font setter built a few lines earlier, this time without any
            // carried-over lines.
            glyphLayoutEngine = new ProportionalLayoutEngine(Font, this);
            if (!DesignMode)
            {
                autocompleteTimer.Tick += new EventHandler(autocompleteTimer_Tick);
            }
        }

        /// <summary>
        /// The finalizer runs on the finalizer thread. Dispose also disposes the timers when the
        /// control is disposed normally.
        /// </summary>
        ~CodeEditorControl()
        {
            autocompleteTimer.Dispose();
            resizeTimer.Dispose();
            caretTimer.Dispose();
            typingTimer.Dispose();
        }

        #endregion
        #region Private Properties

        /// <summary>
        /// Becomes false once Dispose has set the engine to null. DoLayout and the popup's
        /// double-click handler check it.
        /// </summary>
        bool HasLayoutEngine
        {
            get { return glyphLayoutEngine != null; }
        }

        #endregion

        public event EventHandler TypingStopped;

        /// <summary>
        /// Wird ausgelöst, wenn der Timer abgelaufen ist. 
        /// </summary>
        private void TypingTimer_Tick(object sender, EventArgs e)
        {
            // Underlines come back only once typing has paused. Insert and Backspace switch them
            // off at each keystroke through ToggleTypingTimer.
            shouldPaintErrorIndicator = true;
            typingTimer.Stop();
            OnTypingStopped(EventArgs.Empty);
            Invalidate();
        }

        #region IsEditable

        /// <summary>
        /// Also toggles the Selectable style. Together with WndProc's hit-test handling, a
        /// read-only control takes neither focus nor mouse input.
        /// </summary>
        public bool IsEditable
        {
            get { return isEditable; }
            set
            {
                isEditable = value;
                SetStyle(ControlStyles.Selectable, value);
            }      
        }

        #endregion
        #region HasInvalidCode

        /// <summary>
        /// The code counts as invalid when any current token is painted DarkRed. That colour from
        /// the tokenizer is the only signal checked.
        /// </summary>
        public bool HasInvalidCode
        {
            get
            {
                return currentTokens.Any(k => k.Color == System.Drawing.Color.DarkRed);
            }
        }

        #endregion


        #region ExtraInfoAtCaret

        public string ExtraInfoAtCaret
        {
            get
            {
            // Looks up the token under the caret first. At TextLength no token covers the caret,
            // and a token may carry no info; in both cases it falls back to the token just before
            // the caret, so a caret right after a word still reports that word's info.
            IToken curToken = GetTokenAtIndex(CaretIndex);
            if (curToken != null && curToken.ExtraInfo != null)
                return curToken.ExtraInfo;
            else if (this.CaretIndex > 0)
                return GetTokenAtIndex(this.CaretIndex - 1)?.ExtraInfo;
            else
                return null;
            }
        }

        #endregion
        #region LinebreakChar

        public static char LinebreakChar
        {
            get { return linebreakChar; }
        }

        #endregion

        #region HasBorder

        [DefaultValue(true)]
        public bool HasBorder { get; set; }

        #endregion

        #region Multiline

        public bool Multiline { get; set; }

        #endregion

        #region WrapText

        /// <summary>
        /// Setting it reruns layout at once with the new wrap flag.
        /// </summary>
        public bool WrapText {
            get { return wrap; }
            set {
                wrap = value;
                DoLayout();
            }
        }

        #endregion

        #region Cursor

        public override Cursor Cursor { get; set; }

        #endregion

        #region Font
        /// <summary>
        /// The setter swaps in a new layout engine for the new font. Single-line controls then take
        /// one line height plus both 4 px margins (for example 16 + 8 = 24 px). The text is
        /// retokenized and laid out again, so every position depends on the new glyph widths.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                // Save current lines of glyphLayoutEngine
                List<ProportionalLayoutEngine.Line> currentSelection = glyphLayoutEngine?.GetLines() ?? new List<ProportionalLayoutEngine.Line>();

                // Dispose old layout engine
                glyphLayoutEngine?.Dispose();               
                // Create new layout with new font
                glyphLayoutEngine = new ProportionalLayoutEngine(Font, this, currentSelection);
                // Perform layout/tokenization
                if (!Multiline)
                    // Make the height match the font
                    Height = (2 * margin) + glyphLayoutEngine.LineHeight;
                Tokenize();
                DoLayout();
            }
        }
        #endregion

        #region Internal Text Operations

        /// <summary>
        /// Returns the line containing characterIndex, without its line breaks. Note that end stops
        /// at the line break or the text end, so Substring(start, end - start) covers the whole line.
        /// </summary>
        string GetLineAtIndex(int characterIndex)
        {
            // Walks left and right from the index to the nearest '\r' or text end. For text
            // "ab\rcd", index 4 gives start 3 and end 5, returning "cd". Index 2, which sits on
            // the break, returns "ab".
            int start = characterIndex;
            string text2 = text ?? "";
            while (start > 0)
            {
                if (text2[start - 1] == LinebreakChar)
                    break;
                start--;
            }
            int end = characterIndex;
            while (end < text2.Length)
            {
                if (text2[end] == LinebreakChar)
                    break;
                end++;
            }
            return text2.Substring(start, end - start);
        }

        // Index should be index of the closing brace.
        int FindMatchingOpeningBrace(string text, int closingIndex)
        {
            // Walks left keeping a depth count. Each further closing brace of the same kind adds a
            // level, each opening one removes a level, and the one that brings depth to 0 is the
            // match. The scan origin is SelectionStart, and UpdateBraceMatching passes
            // closingIndex = SelectionStart - 1, so the first character examined is just left of
            // the brace. For "(a(b))" with the caret at 6, index 4 gives depth 2, index 2 gives 1,
            // and index 0 gives 0, so the result is 0.
            int index = SelectionStart - 1;
            char closingBrace = text[closingIndex];
            char openingBrace = closingBraceCousins[closingBrace];
            int depth = 1;
            while (--index >= 0)
            {
                IToken token = GetTokenAtIndex(index);
                if (!token.ParticipatesInBraceMatching)
                {
                    // Tokens that don't take part in brace matching are jumped over whole. Index
                    // goes to the token start and the loop's pre-decrement steps past it, so
                    // braces inside such a token never count.
                    index = token.Start;
                    continue;
                }
                if (text[index] == closingBrace)
                    depth++;
                else if (text[index] == openingBrace)
                {
                    if (--depth <= 0)
                        return index;
                }
            }
            return -1;
        }

        // Index should be index of the opening brace.
        int FindMatchingClosingBrace(string text, int openingIndex)
        {
            // The mirror of the backward search. The scan begins one after SelectionStart, which
            // is where the opening brace sits when UpdateBraceMatching calls it. For "{a}" with
            // the caret at 0, index 1 is 'a' and index 2 is '}', which brings depth to 0, so the
            // result is 2.
            int index = SelectionStart;
            char openingBrace = text[openingIndex];
            char closingBrace = openingBraceCousins[openingBrace];
            int depth = 1;
            while (++index < text.Length)
            {
                IToken token = GetTokenAtIndex(index);
                if (!token.ParticipatesInBraceMatching)
                {
                    // Index becomes End() - 1, so the next pre-increment lands on the first
                    // character after the skipped token.
                    index = token.End() - 1;
                    continue;
                }
                if (text[index] == openingBrace)
                    depth++;
                else if (text[index] == closingBrace)
                {
                    if (--depth <= 0)
                        return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Both indexes are cleared first so a stale pair never survives a caret move, and nothing
        /// is matched while a range is selected. A brace right of the caret is tried before one
        /// left of it. Index 1 is set only when a partner was found, so both stay -1 on a miss. For
        /// "f(x)" with the caret at 4, the character at 3 is ')' and its match is 1.
        /// </summary>
        void UpdateBraceMatching()
        {
            braceMatchIndex1 = braceMatchIndex2 = -1;
            if (SelectionLength > 0)
                return;
            string text2 = text ?? "";
            // An opening brace is considered only when at least one more character follows it. The
            // last character of the text is only checked as a closing brace.
            if (SelectionStart < text2.Length - 1)
            {
                char maybeOpeningBrace = text2[SelectionStart];
                if (openingBraceCousins.ContainsKey(maybeOpeningBrace) && GetTokenAtIndex(SelectionStart).ParticipatesInBraceMatching)
                {
                    braceMatchIndex2 = FindMatchingClosingBrace(text2, SelectionStart);
                    braceMatchIndex1 = braceMatchIndex2 >= 0 ? SelectionStart : -1;
                    return;
                }
            }
            if (SelectionStart > 0)
            {
                char maybeClosingBrace = text2[SelectionStart - 1];
                if (closingBraceCousins.ContainsKey(maybeClosingBrace) && GetTokenAtIndex(SelectionStart - 1).ParticipatesInBraceMatching)
                {
                    braceMatchIndex2 = FindMatchingOpeningBrace(text2, SelectionStart - 1);
                    braceMatchIndex1 = braceMatchIndex2 >= 0 ? SelectionStart - 1 : -1;
                    return;
                }
            }
        }

        #endregion

        #region Selection

        #region SelectionStart

        public int SelectionStart
        {
            get
            {
                return selectionStart;
            }
            set
            {
                // Clamps the start into 0..TextLength, then trims the signed length so the end
                // stays inside the text. Example: text of length 10, length -7, value 5 gives an
                // end of -2, so the length becomes -5 and the selection runs back to 0.
                selectionStart = Math.Max(value, 0);
                if (selectionStart > TextLength)
                    selectionStart = TextLength;
                if (selectionStart + selectionLength > TextLength)
                    selectionLength = TextLength - selectionStart;
                if (SelectionEnd < 0)
                    selectionLength = -selectionStart;
                
                // Every assignment, even of the same value, rematches braces and raises
                // SelectionChanged, which also scrolls to the caret. It then repaints, refreshes
                // lineHoppingIndex and restarts the autocomplete countdown.
                UpdateBraceMatching();
                OnSelectionChanged(null);
                Invalidate();
                lineHoppingIndex = glyphLayoutEngine.GetIndexAtLine(SelectionEnd);
                RestartAutocompleteTimer();
            }
        }

        #endregion

        #region SelectionLength

        public int SelectionLength
        {
            get
            {
                return selectionLength;
            }
            set
            {
                // Only the upper bound is clamped, so negative values pass through as a backward
                // selection. Unlike the SelectionStart setter, this one leaves brace matching and
                // the autocomplete timer untouched.
                if (selectionStart + value > TextLength)
                    selectionLength = TextLength - selectionStart;
                else
                    selectionLength = value;
                OnSelectionChanged(null);
                Invalidate();
                lineHoppingIndex = glyphLayoutEngine.GetIndexAtLine(SelectionEnd);
            }
        }

        #endregion

        /// <summary>
        /// The caret end of the selection. Writing it moves the caret and keeps SelectionStart as
        /// the anchor.
        /// </summary>
        public int SelectionEnd
        {
            get
            {
                return SelectionStart + SelectionLength;
            }
            set
            {
                SelectionLength = value - SelectionStart;
            }
        }

        public bool HasSelection { get { return SelectionLength != 0; } }

        /// <summary>
        /// Returns a forward start and a non-negative length. Example: start 8 with length -3
        /// becomes start 5, length 3.
        /// </summary>
        void GetNormalizedSelection(out int selStart, out int selLength)
        {
            if (SelectionEnd < SelectionStart)
            {
                selStart = SelectionEnd;
                selLength = SelectionStart - SelectionEnd;
            }
            else
            {
                selStart = SelectionStart;
                selLength = SelectionLength;
            }
        }

        public int NormalizedSelectionStart
        {
            get
            {
                int start, end;
                GetNormalizedSelection(out start, out end);
                return start;
            }
        }

        public int NormalizedSelectionEnd
        {
            get
            {
                int start, end;
                GetNormalizedSelection(out start, out end);
                return start + end;
            }
        }

        public void SelectAll()
        {
            // The start goes to 0 first so that a length of TextLength passes the clamp in the
            // SelectionLength setter.
            SelectionStart = 0; // reset
            SelectionLength = TextLength;
            HScrollOffset = 0;
        }

        /// <summary>
        /// Selecting a paragraph selects the whole text, the same as SelectAll.
        /// </summary>
        public void SelectParagraph()
        {
            SelectAll();
        }

        /// <summary>
        /// The second out value is a length, so Substring takes start and length.
        /// </summary>
        public string SelectedText
        {
            get
            {
                int start = 0;
                int end = 0;
                GetNormalizedSelection(out start, out end);
                if (end > 0)
                    return Text.Substring(start, end);
                else
                    return String.Empty;
            }
        }
        #endregion

        #region CaretIndex

        /// <summary>
        /// The caret is the moving end of the selection. After Shift+Left it therefore lies before
        /// SelectionStart.
        /// </summary>
        public int CaretIndex
        {
            get
            {
                return SelectionEnd;
            }
        }
        #endregion

        #region TextBox Interface
 
        /// <summary>
        /// With a quick tokenizer, the text is stored without tokenizing. The quick tokenizer then
        /// fills the tokens synchronously, and the full tokenizer runs in the background through
        /// BeginTokenize. Handlers of the TextChanged event raised inside SetText still see the
        /// previous tokens on this path.
        /// </summary>
        void SetTextUsingQuickTokenizerIfAvailable(string value)
        {
            // set the text without tokenizing unless we have to

            SetText(value, tokenize: !HasQuickTokenizer);

            if (HasQuickTokenizer)
            {
                QuickTokenize();
                BeginTokenize();
            }
        }

        void SetText(string value, bool tokenize)
        {
            // Cancels a pending resize relayout, since this call reruns layout anyway.
            resizeTimer.Stop();

            // Assigning identical text changes nothing and raises no TextChanged.
            if (text == value)
                return;

            int start, end;

            // Null or empty text resets the caret to 0, with nothing selected, before the text is
            // replaced.
            if (String.IsNullOrEmpty(value))
            {
                SelectionStart = start = 0;
                SelectionLength = end = 0;
            }

            // Line breaks become '\r' and tabs become four spaces. Indexes computed against the
            // caller's string may therefore not match TextLength afterwards.
            text = value == null ? null : NormalizeTabs(NormalizeLinebreaks(value));

            if (tokenize)
                Tokenize();

            GetNormalizedSelection(out start, out end);

            DoLayout();

            // Pulls the scroll back if shorter text no longer reaches the old offsets.
            if (HScrollOffset > MaxHScrollOffset) HScrollOffset = MaxHScrollOffset;
            if (VScrollOffset > MaxVScrollOffset) VScrollOffset = MaxVScrollOffset;

            OnTextChanged(null);

            Invalidate();
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // Tokenizes fully on the UI thread whenever the text differs. Typed edits instead
                // use the quick tokenizer when one is set.
                SetText(value, tokenize: true);
            }
        }

        public int TextLength
        {
            get
            {
                if (text != null)
                    return text.Length;
                else
                    return 0;
            }
        }

        public ITokenizer Tokenizer
        {
            get { return tokenizer; }
            set {
                // Null is rejected. The new tokenizer runs on the current text straight away.
                tokenizer = value ?? throw new ArgumentNullException("value");
                Tokenize();
                Invalidate();
            }
        }

        /// <summary>
        /// Optional fast tokenizer used during edits. BeginTokenize replaces its tokens once the
        /// full tokenizer finishes.
        /// </summary>
        public ITokenizer QuickTokenizer { get; set; }

        public bool HasQuickTokenizer { get { return QuickTokenizer != null; } }

        public bool CanUndo { get { return undoStack.Count > 0; } }

        public bool CanRedo { get { return redoStack.Count > 0; } }
        #endregion

        #region Events
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Scrolls the caret into view before handlers run, so they see the updated scroll offsets.
        /// </summary>
        protected void OnSelectionChanged(EventArgs e)
        {
            ScrollToCaret();
            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }

        public event EventHandler ReturnKey;

        public event EventHandler<TextInsertedEventArgs> TextInserted;

        /// <summary>
        /// Wird beim Ende der input eines Textes getriggert.
        /// </summary>
        protected void OnTextInserted(TextInsertedEventArgs args)
        {
            TextInserted?.Invoke(this, args);
        }

        /// <summary>
        /// Wird beim Stoppen des Timers ausgelöst.
        /// </summary>
        protected void OnTypingStopped(EventArgs args)
        {
            TypingStopped?.Invoke(this, args);
        }
        #endregion
        #region Undo / Redo
        /// <summary>
        /// Looks through every open form of the application, not only forms tied to this control.
        /// </summary>
        private bool IsFlowScriptPopUpFormOpen()
        {
            return Application.OpenForms.OfType<FlowScriptPopUpForm>().Any();
        }

        /// <summary>
        /// The current state goes onto the redo stack, then the latest undo snapshot is restored
        /// through the Text setter. The snapshot's selection is applied after the text, so the
        /// clamps use the restored length.
        /// </summary>
        public void Undo()
        {
            PushRedo(Text, selectionStart, SelectionLength);
            if (CanUndo)
            {
                var parent = undoStack.Pop();
                {

                    Text = parent.Text ?? "";

                    SelectionStart = parent.SelectionStart;
                    SelectionLength = parent.SelectionLength;

                    ScrollToCaret();
                }
            }
        }

        /// <summary>
        /// The current state is recorded with RecordUndo rather than PushUndo, so the remaining
        /// redo entries survive. The length is assigned before the start, so it is clamped against
        /// the old start and trimmed again when the start changes.
        /// </summary>
        public void Redo()
        {
            if (CanRedo)
            {
                var item = redoStack.Pop();
                RecordUndo(selectionStart, SelectionLength);
                {

                    Text = item.Text;
                    SelectionLength = item.SelectionLength;
                    SelectionStart = item.SelectionStart;

                    ScrollToCaret();
                }
            }
        }

        /// <summary>
        /// Records an edit about to be made. Redo steps belong to the states before it, so they are
        /// dropped.
        /// </summary>
        void PushUndo(int pushSelectionStart, int pushSelectionLength)
        {
            RecordUndo(pushSelectionStart, pushSelectionLength);
            redoStack = new Stack<UndoItem>();
        }

        /// <summary>
        /// When the stack is full, it is rebuilt from its 19 newest items. Take enumerates from the
        /// top, and Reverse puts the oldest first so the constructor pushes the newest back on top.
        /// The push below then brings the count back to 20.
        /// </summary>
        void RecordUndo(int pushSelectionStart, int pushSelectionLength)
        {
            // enforce history size limit
            if (undoStack.Count >= editHistorySize)
                undoStack = new Stack<UndoItem>(undoStack.Take(editHistorySize - 1).Reverse());
            UndoItem item = new UndoItem(text, pushSelectionStart, pushSelectionLength);
            undoStack.Push(item);
        }

        /// <summary>
        /// Trims the same way as RecordUndo. The stored snapshot is whatever text the caller
        /// passes.
        /// </summary>
        void PushRedo(string redoText, int pushSelectionStart, int pushSelectionLength)
        {
            // enforce history size limit
            if (redoStack.Count >= editHistorySize)
                redoStack = new Stack<UndoItem>(redoStack.Take(editHistorySize - 1).Reverse());
            UndoItem item = new UndoItem(redoText, pushSelectionStart, pushSelectionLength);
            redoStack.Push(item);
        }
        #endregion

        /// <summary>
        /// The layout engine is released on both paths. The timers, tooltip and pen are released
        /// only when called from Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (glyphLayoutEngine != null)
            {
                glyphLayoutEngine.Dispose();
                glyphLayoutEngine = null;
            }

            if (disposing)
            {
                autocompleteTimer.Dispose();
                resizeTimer.Dispose();
                caretTimer.Dispose();
                typingTimer.Dispose();
                tooltip.Dispose();
                errorPen.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Contextual Menu
        /// <summary>
        /// Dispatches on the item Name, which OnMouseDown fills from the same keys as the labels.
        /// The actions mirror the Ctrl shortcuts in OnKeyDown.
        /// </summary>
        private void toolStripMenu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = (ToolStripMenuItem) sender;
            if (menuItem.Name == "Select All")
            {
                SelectAll();
            }
            else if (menuItem.Name == "Copy")
            {
                if (HasSelection)
                    Clipboard.SetText(SelectedText);
                else
                    System.Media.SystemSounds.Beep.Play();
            }
            else if (menuItem.Name == "Cut")
            {
                if (HasSelection)
                {
                    Clipboard.SetText(SelectedText);
                    // Inserting an empty string deletes the selection as one undo step.
                    Insert(string.Empty);
                }
                else
                {
                    System.Media.SystemSounds.Beep.Play();
                }
            }
            else if (menuItem.Name == "Paste")
            {
                if (Clipboard.ContainsText())
                {
                    Insert(Clipboard.GetText());
                }
                else
                    System.Media.SystemSounds.Beep.Play();
                // Set whether or not the clipboard held text.
                isPasted = true;
            }
            else if (menuItem.Name == "Undo")
            {
                if (CanUndo)
                    Undo();
                else
                    System.Media.SystemSounds.Beep.Play();
            }
            else if (menuItem.Name == "Redo")
            {
                if (CanRedo)
                    Redo();
                else
                    System.Media.SystemSounds.Beep.Play();
            }
        }
        #endregion
        #region Mouse

        #region Doubleclicks and triple clicks

        /// <summary>
        /// Accepts only left-button presses inside the double-click rectangle of the previous press
        /// and within the system double-click time of lastMouseDownTicks. A recorded double click
        /// older than that time vetoes the test first, so the next click starts a fresh sequence.
        /// </summary>
        static bool IsDoubleClick(MouseEventArgs e, long lastMouseDownTicks, long? lastDoubleClickTicks, Rectangle hitRectangle)
        {
            // Check ticks since last double click
            if (e.Button == MouseButtons.Left)
            {
                if (lastDoubleClickTicks != null
                    && Environment.TickCount - lastDoubleClickTicks > SystemInformation.DoubleClickTime)
                {
                    return false;
                }
                if (Environment.TickCount - lastMouseDownTicks <= SystemInformation.DoubleClickTime)
                {
                    return hitRectangle.Contains(new Point(e.X, e.Y));
                }
            }
            return false;
        }

        /// <summary>
        /// True for a left press near the previous press within the double-click time of the last
        /// double click. OnMouseDown checks it only after IsDoubleClick has failed.
        /// </summary>
        static bool IsTripleClick(MouseEventArgs e, long? lastDoubleClickTicks, Rectangle hitRectangle)
        {
            return
                e.Button == MouseButtons.Left
                && lastDoubleClickTicks != null
                && Environment.TickCount - lastDoubleClickTicks <= SystemInformation.DoubleClickTime
                && hitRectangle.Contains(new Point(e.X, e.Y));
        }

        /// <summary>
        /// Pixel drag offset carried between scrollbar drags, wheel moves and pastes. OnMouseMove
        /// adds it to each drag's delta.
        /// </summary>
        private int ScrollerDelta { get; set; }

        #endregion

        /// <summary>
        /// Double and triple clicks are detected here from tick counts, since OnMouseDoubleClick
        /// does nothing. The branches are tried in this order: double click, triple click,
        /// scrollbar drag, right button, plain left click, any other button.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (IsEditable && !this.Focused)
            {
                this.Focus();
            }

            if (IsAutocompleteShowing)
            {
                HideAutocomplete();
            }

            if (IsDoubleClick(e, lastMouseDownTicks, lastDoubleClickTicks, lastMouseDownDoubleClickRect))
            {
                lastDoubleClickTicks = Environment.TickCount;
                if (TextLength == 0)
                {
                    return;
                }
                
                // Selects the run of characters of the same kind as the clicked one. In
                // "foo_bar+baz", a click on the 'o' at 1 grows left to 0 and right to 7, giving
                // "foo_bar". A click on '+' selects only that character, since punctuation matches
                // no kind. A click past the end uses the last character as the prototype.
                int clickIndex = GetCharacterIndexAtPoint(new Point(e.X, e.Y));
                char prototypeChar = Text[Math.Min(clickIndex, TextLength - 1)];

                int start = clickIndex - 1;
                while (start >= 0 && IsSameCharacterKind(prototypeChar, Text[start]))
                {
                    --start;
                }
                SelectionStart = start + 1;

                int end = clickIndex + 1;
                while (end < TextLength && IsSameCharacterKind(prototypeChar, Text[end]))
                {
                    ++end;
                }
                SelectionLength = end - SelectionStart;

                // Further dragging extends the selection by whole tokens while keeping this word
                // selected.
                isMouseSelecting = true;
                mouseSelectionMode = MouseSelectionMode.Token;
                initialSelectionStart = SelectionStart;
                initialSelectionEnd = SelectionEnd;
            }
            else if (IsTripleClick(e, lastDoubleClickTicks, lastMouseDownDoubleClickRect))
            {
                // A triple click in multiline selects everything and puts the drag in Paragraph
                // mode, in which mouse moves change nothing.
                if (Multiline)
                {
                    SelectParagraph();
                    isMouseSelecting = true;
                    mouseSelectionMode = MouseSelectionMode.Paragraph;
                }
                else
                {
                    SelectAll();
                }
                // Cleared so that a fourth click starts a new sequence.
                lastDoubleClickTicks = null;
            }
            else if (e.Button == MouseButtons.Left && IsInsideVScrollerRectangle(e) && !IsInsidePopupButtonBounds(e))
            {
                // Records the drag origin for OnMouseMove, and loads the previous drag's total
                // into ScrollerDelta so the thumb doesn't jump back.
                MouseDownLocation = e.Location;
                if (mouseDelta != null)
                {
                    ScrollerDelta = (int)mouseDelta;
                }
                isScrolling = true;
                isOverScroller = true;
                Invalidate();
            }
            else if (e.Button == MouseButtons.Right)
            {
                // The keys double as item names for toolStripMenu_Click. ShortcutKeys shows the
                // key hint beside each label, while OnKeyDown handles the same keys itself.
                Dictionary<string, Keys> m = new Dictionary<string, Keys>
                {
                    {"Cut", Keys.X | Keys.Control},
                    {"Copy", Keys.C | Keys.Control},
                    {"Paste", Keys.V | Keys.Control},
                    {"Select All",Keys.A | Keys.Control},
                    {"Undo",Keys.Z | Keys.Control},
                    {"Redo",Keys.Y | Keys.Control}
                };

                var menuStrip = new ContextMenuStrip();
                // Disposal is deferred with BeginInvoke so the strip isn't disposed while its own
                // Closed event is still running.
                menuStrip.Closed += (s, args) => BeginInvoke(new Action(menuStrip.Dispose));
                {
                    foreach (var menuInfo in m)
                    {
                        ToolStripMenuItem item = new ToolStripMenuItem();
                        item.Name = menuInfo.Key;
                        item.Click += toolStripMenu_Click;
                        item.ShortcutKeys = menuInfo.Value;
                        item.Text = menuInfo.Key;
                        menuStrip.Items.Add(item);
                        if (menuInfo.Key == "Select All")
                        {
                            menuStrip.Items.Add(new ToolStripSeparator());
                        }
                    }
                    menuStrip.Show(this, e.Location);
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                if (IsInsidePopupButtonBounds(e))
                {
                    // Open FSPopupWindow Process;
                    OpenPopupFlowScriptEditor();
                }
                else
                {
                    // Marks the start of a possible double click. With Shift held, the current
                    // selection is extended to the clicked point instead of moving the anchor.
                    lastMouseDownTicks = Environment.TickCount;
                    lastDoubleClickTicks = null;
                    if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                    {
                        SelectionEnd = GetCharacterIndexAtPoint(new Point(e.X, e.Y));
                    }
                    else
                    {
                        SelectionStart = GetCharacterIndexAtPoint(new Point(e.X, e.Y));
                        SelectionLength = 0;
                    }
                    Invalidate();
                    isMouseSelecting = true;
                    mouseSelectionMode = MouseSelectionMode.Character;
                }
            }
            else
            {
                ShowContextualMenu();
            }

            lastMouseDownPoint = new Point(e.X, e.Y);
            // The double-click rectangle is rebuilt on each press, centred on the press point. A
            // 4×4 system size around (100,50) spans X 98..102 and Y 48..52.
            lastMouseDownDoubleClickRect = new Rectangle(lastMouseDownPoint, SystemInformation.DoubleClickSize);
            // center rectangle on lastMouseDownPoint
            lastMouseDownDoubleClickRect.Offset(-(SystemInformation.DoubleClickSize.Width / 2), -(SystemInformation.DoubleClickSize.Height / 2));
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Inclusive on all four edges, and true only while the popup button is shown.
        /// </summary>
        private bool IsInsidePopupButtonBounds(MouseEventArgs e)
        {
            bool result = false;
            Rectangle popupButtonBounds = GetPopupButtonBoundsRectangle();
            if (e.X >= popupButtonBounds.X &&
                e.X <= popupButtonBounds.Right &&
                e.Y >= popupButtonBounds.Y &&
                e.Y <= popupButtonBounds.Bottom &&
                CanShowScriptPopupButton())
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Starts the popoup editor for flowScipts and sets the result in this instance
        /// </summary>
        private void EditInFlowScriptPopUpWindow()
        {
            // Runs the popup modally with the current text (empty for null) and the tokenizer.
            // OutputText is copied back after the dialog closes, however it was closed.
            using (FlowScriptPopUpForm form = new FlowScriptPopUpForm())
            {
                form.Bind(Text ?? string.Empty, this.tokenizer);
                form.ShowDialog(this);
                SetTextFromFlowScriptPopUpForm(form.OutputText);
            }
        }

        /// <summary>
        /// Sets the current text of this instance with the FlowScriptPopUpForm 
        /// </summary>
        /// <param name="flowscriptPopUpFormOutputText">text set in the popup editor</param>
        private void SetTextFromFlowScriptPopUpForm(string flowscriptPopUpFormOutputText)
        {
            // Goes through the Text setter, so the text is fully tokenized and TextChanged fires,
            // but no undo entry is recorded.
            this.Text = flowscriptPopUpFormOutputText;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (tooltip.Active)
            {
                tooltip.Hide(this);
            }

            // Drops the scroller highlight so the thumb repaints in its idle colour.
            if (isOverScroller)
            {
                isOverScroller = false;
                Invalidate();
            }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The cursor follows what lies under the pointer: a hand over the popup button, an
            // arrow over the scrollbar, and an I-beam elsewhere.
            if (IsInsidePopupButtonBounds(e))
            {
                isOverScroller = false;
                Cursor = Cursors.Hand;
                Invalidate();
            }
            else if (IsInsideVScrollerRectangle(e))
            {
                isOverScroller = true;
                Cursor = Cursors.Arrow;
                Invalidate();
            }
            else
            {
                isOverScroller = false;
                Cursor = Cursors.IBeam;
                Invalidate();
            }

            if (isScrolling)
            {
                // sichtbar machen, dass der Scroller jetzt gehandled wird
                isOverScroller = true;
                // The pixels dragged are doubled and added to the carried ScrollerDelta. The sum
                // is then mapped to an offset by multiplying by MaxVScrollOffset / Height and
                // negating. Example: with Height 200 and MaxVScrollOffset 400, dragging 50 px down
                // from ScrollerDelta 0 gives delta -100 and an offset of 200. With
                // MaxVScrollOffset 0 the float ratio is infinite and the offset stays 0.
                int delta = (MouseDownLocation.Y - e.Y) * 2;
                if (ScrollerDelta != 0)
                {
                    delta = ScrollerDelta + delta;
                }

                float newIndex = -(delta / ((float)Height / MaxVScrollOffset));
                // Set limits for better calculations for the next move (if the mouse is up/down)
                newIndex = Math.Max(0, newIndex);
                newIndex = Math.Min(MaxVScrollOffset, newIndex);

                //Remember VScrollOffset with ratio value since actual scrollbar changes position
                mouseDelta = delta;
                //Scroll down
                VScrollOffset = (int)newIndex;
            }
            else if (isMouseSelecting)
            {
                // Character mode moves the caret end with the pointer. Token mode snaps the free
                // end to token bounds on whichever side of the double-clicked word the pointer is,
                // and never shrinks the selection below that word.
                switch (mouseSelectionMode)
                {
                    case MouseSelectionMode.Character:
                        SelectionEnd = GetCharacterIndexAtPoint(new Point(e.X, e.Y));
                        break;
                    case MouseSelectionMode.Token:
                        if (GetCharacterIndexAtPoint(new Point(e.X, e.Y)) < initialSelectionStart)
                        {
                            // Falls back to 0 when no token lies under the point.
                            SelectionStart = GetTokenAtPoint(new Point(e.X, e.Y)).Return(t => t.Start, 0);
                            SelectionEnd = initialSelectionEnd;
                        }
                        else
                        {
                            SelectionStart = initialSelectionStart;
                            // Falls back to TextLength when the pointer is past the last token.
                            int end = GetTokenAtPoint(new Point(e.X, e.Y)).Return(t => t.Start + t.Length, TextLength);
                            SelectionEnd = Math.Max(end, initialSelectionEnd);
                        }
                        break;
                    case MouseSelectionMode.Paragraph:
                        break;
                }
                // Keeps the caret visible while dragging.
                OverrideNextBlink();
            }
            else
            {
                // Error tooltips are checked only when neither scrolling nor selecting is in
                // progress.
                SetToolTip(e);
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// An error range counts as under the pointer when start &lt;= index &lt;= start + length,
        /// so the character just after an error still shows it. The messages of all matching ranges
        /// are joined with newlines.
        /// </summary>
        private void SetToolTip(MouseEventArgs mouseEventArgs)
        {
            int currentChar = GetCharacterIndexAtPoint(new Point(mouseEventArgs.X, mouseEventArgs.Y));

            if (prevChar != currentChar)
            {
                prevChar = currentChar;
                var currentRanges = currentErrorRanges
                    .Where((IErrorRange currentRange) => currentChar >= currentRange.Start && currentChar <= currentRange.Start + currentRange.Length)
                    .ToList();

                if (currentRanges.Any())
                {
                    List<string> msgList = new List<string>();
                    bool appendMessage = false;
                    foreach (IErrorRange range in currentRanges)
                    {
                        if (previousErrorRange == null)
                        {
                            previousErrorRange = range;
                        }
                        // Only the last comparison survives the loop: true when this range starts
                        // where the previously seen range did. Moving within one error with the
                        // tooltip already active therefore leaves it as it is instead of showing
                        // it again.
                        appendMessage = previousErrorRange.Start == range.Start ? true : false;
                        msgList.Add(range.ErrorMessage);
                        previousErrorRange = range;
                    }

                    if (!appendMessage || !tooltip.Active)
                    {
                        string msg = string.Join(Environment.NewLine, msgList);
                        tooltip.Active = true;
                        tooltip.SetToolTip(this, msg);
                        tooltip.Show(msg, this, new Point(mouseEventArgs.X, mouseEventArgs.Y - 5));
                    }
                }
                else
                {
                    // Away from all errors, the tooltip is cleared, deactivated and hidden.
                    tooltip.SetToolTip(this, String.Empty);
                    tooltip.Active = false;
                    tooltip.Hide(this);
                }
            }
        }

        /// <summary>
        /// Ends any drag-select or thumb drag. mouseDelta is kept for the next drag.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            isMouseSelecting = false;
            Cursor = Cursors.IBeam;
            isScrolling = false;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Empty, so handlers of the base MouseDoubleClick event are not called. Double clicks are
        /// handled in OnMouseDown.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
        }
        #endregion

        #region Autocomplete

        /// <summary>
        /// Gibt Token zurück bei dem Autocomplete möglich ist
        /// Klammert nicht abgeschlossene Zeichenketten aus
        /// </summary>
        IToken AutocompletionTokenOrNull
        {
            // Returns null while a range is selected or right after a letter or digit, that is,
            // mid-word. Otherwise it looks for a token ending at the caret that has suggestions,
            // stepping back over whitespace. In "x = |" with the caret at 4, the space token
            // ending at 4 has none, and index 3 is a space, so it retries. "=" ends at 3 and is
            // returned if it offers suggestions; otherwise index 2, the '=' itself, stops the
            // walk.
            get
            {
                if (SelectionLength > 0)
                    return null;
                if (SelectionStart > 0 && Char.IsLetterOrDigit(Text[SelectionStart - 1]))
                    return null;
                            
                int index = NormalizedSelectionStart;
                int tokenIndex;
                while (true)
                {
                    tokenIndex = TokenIndexEndingAt(index);
                    if (tokenIndex >= 0)
                    {
                        IToken token = currentTokens[tokenIndex];
                        if (token.SuggestionsAfter != null && token.SuggestionsAfter.Any())
                            return token;
                    }
                    --index;
                    if (index < 0 || !Char.IsWhiteSpace(Text[index]))
                        break;
                }
                return null;
            }
        }

        /// <summary>
        /// True at index 0 with nothing selected. Otherwise it is true only when
        /// AutocompletionTokenOrNull finds a token with a non-empty suggestion list, falling back
        /// to false when none qualifies.
        /// </summary>
        bool IsAtAutocompletePoint
        {
            get
            {
                if (SelectionStart == 0 && SelectionEnd == 0) // start of empty control without tokens also allowed
                    return true;
                return AutocompletionTokenOrNull
                    .With(t => t.SuggestionsAfter)
                    .Return(s => s.Any(), false);
            }
        }

        /// <summary>
        /// At index 0 it takes the tokenizer's initial items. Elsewhere it takes the suggestions of
        /// the token AutocompletionTokenOrNull finds, or an empty list.
        /// </summary>
        IList<AutocompleteListItem> AutocompleteItemsAtSelectionEnd
        {
            get
            {
                if (SelectionLength == 0 && SelectionStart == 0) // start of empty control without tokens also allowed
                {
                    return tokenizer.InitialAutocompleteItems.ToList();
                }
                return AutocompletionTokenOrNull
                    .With(t => t.SuggestionsAfter)
                    .Return(s => s.ToList(), new List<AutocompleteListItem>()); 
            }
        }

        /// <summary>
        /// Linear scan for the token whose end equals index. Returns -1 when none does, for example
        /// when index falls inside a token.
        /// </summary>
        int TokenIndexEndingAt(int index)
        {
            int tokenIndex = 0;
            foreach (IToken token in currentTokens)
            {
                if (token.Start + token.Length == index)
                    return tokenIndex;
                ++tokenIndex;
            }
            return -1;
        }

        bool IsInsideVScrollerRectangle(MouseEventArgs e)
        {
            return GetVerticalScrollbarRect().Contains(new Point(e.X, e.Y));
        }

        void ShowContextualMenu()
        {
        }

        /// <summary>
        /// Stop followed by Start restarts the 600 ms countdown, so autocomplete opens only once
        /// the caret rests.
        /// </summary>
        void RestartAutocompleteTimer()
        {
            autocompleteTimer.Stop();
            autocompleteTimer.Start();
        }

        void StopAutocompleteTimer()
        {
            autocompleteTimer.Stop();
        }

        /// <summary>
        /// Fires once per restart: the timer stops itself and opens the popup only if the control
        /// still has focus and the caret is at an autocomplete point.
        /// </summary>
        void autocompleteTimer_Tick(object sender, EventArgs e)
        {
            autocompleteTimer.Stop();
            if (Focused && IsAtAutocompletePoint)
            {
                ShowAutocomplete();
            }
        }

        /// <summary>
        /// Does nothing while a popup is open or when there are no items.
        /// </summary>
        public void ShowAutocomplete()
        {
            if (!IsAutocompleteShowing)
            {
                IList<AutocompleteListItem> items;
                items = AutocompleteItemsAtSelectionEnd;
                if (IsAtAutocompletePoint && items.Any())
                {
                    ShowAutocomplete(items);
                }
            }
        }

        /// <summary>
        /// Closes any previous window and records the caret as the activation index. The new window
        /// is placed in screen coordinates: the control's origin in form coordinates, plus the
        /// caret X, plus either the bottom of the caret line (multiline) or the control's bottom
        /// edge (single-line).
        /// </summary>
        private void ShowAutocomplete(IList<AutocompleteListItem> items)
        {
            autocompleteWindow?.Close();
            autocompleteActivationIndex = NormalizedSelectionStart;
            autocompleteItems = items;
            if (items.Any())
            {
                var form = FindForm();
                if (form != null)
                {
                    Point formPoint = form.PointToClient(Parent.PointToScreen(Location));
                    int x = CaretX;
                    int y = Multiline
                        ? CaretPoint.Y + glyphLayoutEngine.LineHeight
                        : (Height - 1);
                    Point screenPoint = form.PointToScreen(new Point(formPoint.X + x, formPoint.Y + y));
                    var window = new AutocompleteWindow();
                    window.ItemDoubleClicked += (s, e) =>
                                                    {
                                                        // Once Dispose has dropped the layout engine, a
                                                        // double click in the list no longer inserts.
                                                        if (HasLayoutEngine)
                                                            AcceptAutocompleteItem();
                                                    };
                    window.AutocompleteList.Items.AddRange(items.ToArray());
                    window.InitScrollBar();
                    window.Activate();
                    window.TopLevel = true;
                    window.Show();
                    window.Location = screenPoint;
                    autocompleteWindow = window;
                    // Advances the window's selection once, right after it opens.
                    SelectNextAutocompleteItem();
                }
            }
        }

        /// <summary>
        /// Case-insensitive prefix filter over the items captured when the popup opened. With items
        /// print, Parse and pop, "p" keeps all three, while "pa" keeps only Parse, which is then
        /// selected because it is alone. With no match the window is hidden but still counts as
        /// showing, since autocompleteWindow stays set.
        /// </summary>
        public void SetAutocompleteFilter(string s)
        {
            autocompleteWindow.AutocompleteList.Items.Clear();
            var filteredItems = autocompleteItems
                .Where(i => i.Text.StartsWith(s, StringComparison.InvariantCultureIgnoreCase))
                .ToArray();
            autocompleteWindow.AutocompleteList.Items.AddRange(filteredItems);
            autocompleteWindow.InitScrollBar();
            if (autocompleteWindow.AutocompleteList.Items.Count == 1)
                autocompleteWindow.AutocompleteList.SelectedIndex = 0;
            autocompleteWindow.Visible = autocompleteWindow.AutocompleteList.Items.Count > 0;
        }

        public bool IsAutocompleteShowing
        {
            get
            {
                return autocompleteWindow != null;
            }
        }

        /// <summary>
        /// Replaces the typed prefix, from the activation index to the caret, with the item text.
        /// With activation 4, the caret at 6 after typing "pr", and item "print", characters 4..6
        /// become "print" and the caret ends at 9. AppendixPart1 follows. If AppendixPart2 is also
        /// set, it is inserted and the caret returns between the two parts, so "(" and ")" leave it
        /// inside the brackets. Each Insert is a separate undo step.
        /// </summary>
        public void AcceptAutocompleteItem()
        {
            bool moveCursor = false;
            if (autocompleteWindow != null)
            {
                string s = autocompleteWindow.SelectedText;
                if (!String.IsNullOrEmpty(s))
                {
                    AutocompleteListItem selectedListItem = autocompleteWindow.SelectedItem;

                    int oldSelectionStart = SelectionStart;
                    SelectionStart = autocompleteActivationIndex;
                    SelectionEnd = oldSelectionStart;
                    Insert(s);
                    if (!String.IsNullOrEmpty(selectedListItem?.AppendixPart1))
                    {
                        Insert(selectedListItem.AppendixPart1);
                        oldSelectionStart = SelectionStart;
                        if (!String.IsNullOrEmpty(selectedListItem.AppendixPart2))
                        {
                            Insert(selectedListItem.AppendixPart2);
                            SelectionStart = oldSelectionStart;
                            SelectionLength = 0;
                        }
                        moveCursor = true;
                    }
                }
                // After an appendix, autocomplete is offered again at the new caret so that
                // suggestions chain.
                HideAutocomplete();
                if (moveCursor)
                {
                    // start autocomplete on next level
                    ShowAutocomplete();
                }
            }
        }

        /// <summary>
        /// Closes, disposes and nulls the window so IsAutocompleteShowing turns false. Stopping the
        /// timer keeps the popup from reopening straight away.
        /// </summary>
        public void HideAutocomplete()
        {
            if (autocompleteWindow != null)
            {
                autocompleteWindow.Close();
                autocompleteWindow.Dispose();
                autocompleteWindow = null;
            }
            StopAutocompleteTimer();
        }

        void SelectNextAutocompleteItem()
        {
            autocompleteWindow?.SelectNext();
        }

        void SelectPreviousAutoCompleteItem()
        {
            autocompleteWindow?.SelectPrevious();
        }
        #endregion
        #region Double-click Movement

        /// <summary>
        /// Whitespace matches whitespace and word characters match word characters. Anything else
        /// matches nothing, not even itself.
        /// </summary>
        bool IsSameCharacterKind(char prototype, char other)
        {
            if (Char.IsWhiteSpace(prototype) && Char.IsWhiteSpace(other))
                return true;

            if (IsWordChar(prototype) && IsWordChar(other))
                return true;

            return false;
        }

        /// <summary>
        /// Tokens are in text order, as the continuity check in SetTokenizedText requires, so the
        /// backward scan finds the nearest start before searchStart, or 0. With tokens at 0, 3 and
        /// 4 and searchStart 7, the result is 4.
        /// </summary>
        int FindPreviousTokenStart(int searchStart)
        {
            for (int i = currentTokens.Count - 1; i >= 0; --i)
            {
                if (currentTokens[i].Start < searchStart)
                    return currentTokens[i].Start;
            }
            return 0;
        }

        /// <summary>
        /// Nearest token start after searchStart, or TextLength when there is none, so Ctrl+Right
        /// from the last token reaches the end.
        /// </summary>
        int FindNextTokenStart(int searchStart)
        {
            for (int i = 0; i < currentTokens.Count; ++i)
            {
                if (currentTokens[i].Start > searchStart)
                    return currentTokens[i].Start;
            }
            return TextLength;
        }

        /// <summary>
        /// '_' and '$' count as word characters, matching the checks in OnKeyPress.
        /// </summary>
        bool IsWordChar(char c)
        {
            return Char.IsLetterOrDigit(c) || c == '_' || c == '$';
        }

        #endregion

        #region Paint

        /// <summary>
        /// Layers are painted bottom-up: background and border, popup button, brace highlight,
        /// selection, tokens with their own backgrounds and text, caret, and the scrollbar last.
        /// Brace, selection and caret are skipped at design time. The scrollbar is painted only in
        /// multiline mode, darker while the pointer is over it or dragging.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            PaintBackground(e.Graphics);
            if (CanShowScriptPopupButton())
            {
                DrawScriptPopupButton(e);
            }
            if (braceMatchIndex1 != -1 && braceMatchIndex2 != -1 && !DesignMode)
            {
                PaintBraceMatching(e.Graphics);
            }
            if (SelectionLength != 0 && !DesignMode)
            {
                PaintSelectedTextBackground(e.Graphics);
            }
            PaintText(e.Graphics);
            if (!DesignMode)
            {
                PaintCaret(e.Graphics);
            }

            if (Multiline && isOverScroller)
            {
                PaintVerticalScrollBar(e.Graphics, GetVerticalScrollbarRect(), Brushes.Gray);
            }
            else if (Multiline)
            {
                PaintVerticalScrollBar(e.Graphics, GetVerticalScrollbarRect(), Brushes.LightGray);
            }
        }

        /// <summary>
        /// Draws a flowScriptButton into in the top area of this instance 
        /// </summary>
        /// <param name="e"></param>
        private void DrawScriptPopupButton(PaintEventArgs e)
        {
            Rectangle popupButtonBounds = GetPopupButtonBoundsRectangle();
            e.Graphics.DrawImage(Resources.expand, popupButtonBounds);
        }

        /// <summary>
        /// returns the instance for the flowScriptPopUp button based on the bounds of this instance
        /// </summary>
        /// <returns>the rectangle for the FlowScriptPopUp button</returns>
        private Rectangle GetPopupButtonBoundsRectangle()
        {
            // A 14 px square, 3 px from the right edge and 4 px from the top. TextArea narrows by
            // its width whenever the button shows.
            return new Rectangle(
                Width - 14 - 3, 4, 14, 14);
        }

        protected void PaintBackground(Graphics g)
        {
            g.FillRectangle(Brushes.White, 0, 0, Width, Height);
            if (HasBorder)
            {
                using (SolidBrush pen = new SolidBrush(Color.LightGray))
                using (Pen brush = new Pen(pen))
                {
                    g.DrawRectangle(brush, 0, 0, Width - 1, Height - 1);
                }
            }
        }

        protected Rectangle GetVerticalScrollbarRect()
        {
            // Runs along the right edge, 1 px inside the border when there is one.
            if (HasBorder)
                return new Rectangle(Width - scrollbarWidth - 1, 1, scrollbarWidth, Height - 2);
            else
                return new Rectangle(Width - scrollbarWidth, 0, scrollbarWidth, Height);
        }

        /// <summary>
        /// The thumb's height is the visible fraction of the track, and its top is the scroll
        /// fraction of the remaining track. Example: 30 lines of 15 px make 450 px, with 150
        /// visible on a 200 px track, so the thumb is 66 px. At VScrollOffset 150 of 300, its top
        /// is (200 - 66) * 0.5 = 67.
        /// </summary>
        protected Rectangle GetScrollerArea()
        {
            var areaRect = GetVerticalScrollbarRect();
            var scrollerRect = new Rectangle(0, 0, 0, 0);

            if (HasVerticalScrollBar)
            {
                int totalHeight = glyphLayoutEngine.LineCount * glyphLayoutEngine.LineHeight;
                int scrollerHeight = (int)(((float)TextArea.Height / totalHeight) * areaRect.Height);
                int scrollerTop = (int)((areaRect.Height - scrollerHeight) * ((float)VScrollOffset / MaxVScrollOffset));
                scrollerRect = new Rectangle(areaRect.Left, scrollerTop, areaRect.Width, scrollerHeight);
            }

            return scrollerRect;
        }

        /// <summary>
        /// Paints the track first, then the thumb with the same sizing as GetScrollerArea. The
        /// thumb is drawn only when the content is taller than the text area.
        /// </summary>
        protected void PaintVerticalScrollBar(Graphics g, Rectangle rect, Brush brush)
        {
            using (SolidBrush colorBrush = new SolidBrush(Color.FromArgb(232, 232, 236)))
                g.FillRectangle(colorBrush, rect);

            if (HasVerticalScrollBar)
            {
                int totalHeight = glyphLayoutEngine.LineCount * glyphLayoutEngine.LineHeight;
                int scrollerHeight = (int)(((float)TextArea.Height / totalHeight) * rect.Height);
                int scrollerTop = (int)((rect.Height - scrollerHeight) * ((float)VScrollOffset / MaxVScrollOffset));

                // After a paste, stores the negated bottom of the thumb in ScrollerDelta, which
                // the drag code in OnMouseMove adds to the next drag's delta.
                if (isPasted)
                {
                    ScrollerDelta = -(scrollerTop + scrollerHeight);
                    isPasted = false;
                }

                g.FillRectangle(brush, new Rectangle(rect.Left, scrollerTop, rect.Width, scrollerHeight));
            }
        }

        /// <summary>
        /// Rectangles come from GetRangeRectangles, so they already include the margin and scroll
        /// offsets.
        /// </summary>
        protected void PaintBraceMatching(Graphics g)
        {
            Rectangle brace1Rect = GetRangeRectangles(braceMatchIndex1, 1).FirstOrDefault();
            Rectangle brace2Rect = GetRangeRectangles(braceMatchIndex2, 1).FirstOrDefault();
            g.FillRectangle(braceMatchingBrush, brace1Rect);
            g.FillRectangle(braceMatchingBrush, brace2Rect);
        }

        protected void PaintSelectedTextBackground(Graphics g)
        {
            foreach (Rectangle rect in GetSelectionRectangles())
            {
                g.FillRectangle(Brushes.LightBlue, rect);
            }
        }
        
        /// <summary>
        /// Caches the rectangle without scroll, once per token, and applies the current scroll on
        /// each call, so scrolling never needs to clear the cache.
        /// </summary>
        Rectangle GetTokenRectangle(IToken token)
        {
            return OffsetRectangleWithScroll(
                tokenRectangles.GetOrAdd(
                    token,
                    () => GetTextRectangleNoScroll(token.Start, token.Length)));
        }
        
        protected void PaintText(Graphics g)
        {
            if (TextLength > 0)
            {
                Rectangle textArea = this.TextArea;
                foreach (IToken token in currentTokens)
                {
                    Rectangle tokenClipRect = GetTokenRectangle(token);
                    // Tokens are in text order, so on a single line, once one starts past the
                    // right edge, all later ones do too.
                    if (!Multiline && tokenClipRect.Left > textArea.Width) // We're off-screen to the right, next rect will be too! No need to keep painting
                    {
                        break;
                    }

                    int x = tokenClipRect.Left;
                    int y = tokenClipRect.Top;

                    using (var backBrush = new SolidBrush(token.BackgroundColor))
                    {
                        g.FillRectangle(backBrush, tokenClipRect);
                    }

                    using (var underlineBrush = new SolidBrush(token.UnderlineColor))
                    {
                        // A 2 px strip in the token's underline colour directly below its
                        // rectangle.
                        g.FillRectangle(underlineBrush, new Rectangle(tokenClipRect.Left, tokenClipRect.Bottom, tokenClipRect.Width, 2));
                    }

                    string part;
                    // Falls back to the whole text when the token's range doesn't fit within Text.
                    if (token.Start <= Text.Length && (token.Start + token.Length) <= Text.Length)
                        part = Text.Substring(token.Start, token.Length);
                    else
                        part = Text;
                    // Clips to the text area so glyphs stay out of the margins, the scrollbar and
                    // the popup button.
                    g.SetClip(textArea);
                    using (NativeTextRenderer tr = new NativeTextRenderer(g))
                    {
                        tr.DrawString(part, Font, token.Color, new Point(x, y));
                    }
                    g.ResetClip();
                }

                // Draws a dashed red line under each error box. It is hidden during typing until
                // the typing timer sets shouldPaintErrorIndicator.
                if (shouldPaintErrorIndicator)
                {
                    foreach (IErrorRange error in currentErrorRanges)
                    {
                        IEnumerable<Rectangle> boxes = glyphLayoutEngine.GetRangeBoundingBoxes(error.Start, error.Length);
                        foreach (Rectangle box in boxes)
                        {
                            Rectangle box2 = box;
                            box2.Offset(-HScrollOffset, -VScrollOffset);
                            g.DrawLine(errorPen, margin + box2.Left, margin + box2.Bottom, margin + margin + box2.Right, margin + box2.Bottom);
                        }
                    }
                }

                // Overflow indicator: light blue rectangle on the right edge of the control, for every line that's not fully visible
                int lineCount = glyphLayoutEngine.LineCount;
                for (int i = 0; i < lineCount; i++)
                {
                    // A line overflows when its trimmed width minus HScrollOffset exceeds the text
                    // area width. Example: a 320 px line with offset 40 in a 275 px area gives 280
                    // > 275, so a 3 px blue mark appears right of the text area on that line. In
                    // single-line mode the mark spans the full height.
                    int lineWidth = glyphLayoutEngine.GetTrimmedLineWidth(i);
                    int scrolledLineWidth = lineWidth - HScrollOffset;
                    if (scrolledLineWidth > textArea.Width)
                    {
                        if (Multiline)
                        {
                            g.FillRectangle(
                                Brushes.LightBlue,
                                new Rectangle(
                                    textArea.Right + overflowIndicatorMargin,
                                    (i * glyphLayoutEngine.LineHeight) - VScrollOffset + margin,
                                    overflowIndicatorMargin,
                                    glyphLayoutEngine.LineHeight));
                        }
                        else
                        {
                            g.FillRectangle(
                                Brushes.LightBlue,
                                new Rectangle(
                                    textArea.Right + overflowIndicatorMargin,
                                    0,
                                    overflowIndicatorMargin,
                                    Height));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 1 px vertical line, one line high, at the caret, only in the visible half of the
        /// blink.
        /// </summary>
        protected void PaintCaret(Graphics g)
        {
            if (blink)
            {
                Point caretPoint = CaretPoint;

                using (SolidBrush caretBrush = new SolidBrush(Color.Black))
                using (Pen caretPen = new Pen(caretBrush))
                {
                    g.DrawLine(caretPen, new Point(caretPoint.X, caretPoint.Y), new Point(caretPoint.X, caretPoint.Y + glyphLayoutEngine.LineHeight));
                }
            }
        }

        /// <summary>
        /// Forces the caret visible and restarts the blink interval, so the caret stays on screen
        /// while typing or dragging.
        /// </summary>
        void OverrideNextBlink()
        {
            caretTimer.Stop();
            blink = true;
            caretTimer.Start();
        }

        /// <summary>
        /// Invalidate only queues a repaint, so the paint sees the toggled value.
        /// </summary>
        void CaretTimer_Tick(object sender, EventArgs e)
        {
            Invalidate();
            blink = !blink;
        }
        #endregion

        #region Scrolling

        /// <summary>
        /// Ctrl+wheel in multiline mode changes the font size by one point per notch, accepting
        /// only sizes from 5 to 31 pt. For example, 10 pt becomes 11. The new font goes through the
        /// Font setter, which rebuilds the layout.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // default is 120
            if (Multiline && (ModifierKeys & Keys.Control) == Keys.Control)
            {
                int delta = e.Delta < 0 ? -1 : 1;
                float currentSize = Font.SizeInPoints;
                float nextSize = currentSize + delta;
                if (nextSize > 4 && nextSize < 32)
                    Font = new Font(Font.FontFamily, Font.SizeInPoints + delta);
                return;
            }
            else if (IsAutocompleteShowing)
            {
                // While a popup is open, the wheel scrolls its list instead of the text.
                autocompleteWindow.DoScroll(e.Delta);
            }
            else if (Multiline)
            {
                // Scrolls by a quarter of the wheel delta, so a 120 notch moves 30 px, clamped to
                // 0..MaxVScrollOffset. The same amount is taken off ScrollerDelta so a later thumb
                // drag starts from the new position.
                int delta = (int)(0.25f * e.Delta);
                {
                    int newVal = VScrollOffset - delta;
                    // Set limits
                    newVal = Math.Max(0, newVal);
                    newVal = Math.Min(MaxVScrollOffset, newVal);

                    VScrollOffset = newVal;
                    ScrollerDelta = ScrollerDelta - delta;
                }
            }
            base.OnMouseWheel(e);
        }
        #endregion

        #region Focus/Blur

        /// <summary>
        /// Starts blinking with the caret visible.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            caretTimer.Start();


            blink = true;
            Invalidate();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Leaving the control scrolls back to the left and collapses the selection at 0. The
        /// chained assignment sets SelectionLength first, then SelectionStart.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            // Reset selection and scroll points on focus loss
            HScrollOffset = 0;
            SelectionStart = SelectionLength = 0;
        }

        /// <summary>
        /// Stops everything that needs focus: the autocomplete timer, the popup and the caret
        /// blink.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            StopAutocompleteTimer();

            if (IsAutocompleteShowing)
            {
                HideAutocomplete();
            }
            caretTimer.Stop();
            blink = false;
            Invalidate();
            base.OnLostFocus(e);
        }

        #endregion

        #region Text and size changes

        /// <summary>
        /// Each size change resets the horizontal scroll and restarts the 600 ms resize timer, so
        /// retokenizing and layout happen once, after resizing settles.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (resizeTimer.Enabled)
                resizeTimer.Stop();
            HScrollOffset = 0;
            base.OnSizeChanged(e);
            resizeTimer.Start();
        }

        void resizeTimer_Tick(object sender, EventArgs e)
        {
            // Tokenize clears the rectangle cache, so after DoLayout the cache refills from the
            // new layout.
            Tokenize();
            DoLayout();
            resizeTimer.Stop();
        }

        /// <summary>
        /// (re)Startet (stop == false) den Timer, welcher das Einblenden der Unterstreichungsmarkierung von fehlerhaftem Code hinauszögert.
        /// Solange ein Zeichen eingegeben wird (stop == true), wird der Timer gestoppt.
        /// </summary>
        private void ToggleTypingTimer(bool stop)
        {
            // Hides underlines on every call. Insert and Backspace call this with stop true before
            // the edit and false after it, so each keystroke restarts the 750 ms countdown, and
            // TypingStopped fires only 750 ms after the last keystroke.
            shouldPaintErrorIndicator = false;
            if (stop)
            {
                typingTimer.Stop();
            }
            else
            {
                //am Anfang muss der timer gestartet werden, da sonst die OnTyppingStopped methode nicht getriggert wird
                if (!typingTimer.Enabled)
                    typingTimer.Start();
            }
        }
        #endregion
        #region Keyboard

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            var typedCharacter = e.KeyChar.ToString();

            // Control characters such as Backspace, Enter and Ctrl+letter codes are left to
            // OnKeyDown.
            if (Char.IsControl(e.KeyChar))
                return;

            // A character that can't continue an identifier closes the popup.
            if (IsAutocompleteShowing && !Char.IsLetterOrDigit(e.KeyChar) && e.KeyChar != '_' && e.KeyChar != '$')
            {
                HideAutocomplete();
            }

            // Perform autocomplete on ditated keyboard input
            if (IsAtAutocompletePoint && (Char.IsLetter(e.KeyChar) || e.KeyChar == '_' || e.KeyChar == '$'))
            {
                // The popup opens before the letter is inserted, so the activation index sits
                // before it and the letter becomes the first filter character. With the caret at
                // 4, typing 'p' sets the activation index to 4, Insert moves the caret to 5, and
                // the filter is "p".
                if (!IsAutocompleteShowing)
                {
                    ShowAutocomplete();
                }
            }
            Insert(typedCharacter);
            // Start autocomplete on '.' 
            if (IsAtAutocompletePoint && e.KeyChar == '.')
            {
                // The popup for '.' is checked after insertion, so the activation index falls
                // after the dot.
                ShowAutocomplete();
            }
            // Refilters with everything typed since the popup opened.
            if (IsAutocompleteShowing && SelectionStart > autocompleteActivationIndex)
            {
                var curString = Text.Substring(autocompleteActivationIndex, SelectionStart - autocompleteActivationIndex);
                SetAutocompleteFilter(curString);
            }
            Invalidate();
            OverrideNextBlink();
        }

        /// <summary>
        /// Enables tab and shift-tab input which is necessary for multiline
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData == Keys.Tab)
            {
                if (IsAutocompleteShowing || Multiline)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Allows tab and shift-tab to pass through to OnKeyDown
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Tab && !Multiline && !IsAutocompleteShowing)
            {
                e.IsInputKey = false;
                return;
            }
            // Every other key, arrows and Enter included, is marked as input so it reaches
            // OnKeyDown instead of being used for dialog navigation.
            e.IsInputKey = true;
        }

        /// <summary>
        /// Works on the first open popup form. BeforeFormClose receives the save flag, and when
        /// saving, that form's OutputText is copied into this control.
        /// </summary>
        private void HandleFlowScriptPopUpForm(bool saveText)
        {
            FlowScriptPopUpForm flowScriptPopupForm = Application.OpenForms.OfType<FlowScriptPopUpForm>().FirstOrDefault();
            flowScriptPopupForm.BeforeFormClose(saveText);
            if (saveText)
            {
                SetTextFromFlowScriptPopUpForm(flowScriptPopupForm.OutputText);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            bool shift = (e.Modifiers & Keys.Shift) != 0;
            bool ctrl = (e.Modifiers & Keys.Control) != 0;

            // Ctrl + Alt needs to be passed to Keypress event
            var meta = (e.Modifiers & Keys.Alt) != 0;
            // Windows reports AltGr as Ctrl+Alt, so such combinations go to base handling and the
            // resulting characters reach OnKeyPress.
            if (meta & ctrl)
            {
                base.OnKeyDown(e);
                OverrideNextBlink();
                return;
            }

            if (e.KeyCode == Keys.Back)
            {
                if (HasSelection)
                {
                    Insert(string.Empty);
                }
                else if (ctrl)
                {
                    // Ctrl+Backspace deletes back to the start of the token before the caret. In
                    // "foo bar" with the caret at 7, the previous token starts at 4, so 3
                    // characters go.
                    Backspace(SelectionStart - FindPreviousTokenStart(SelectionStart));
                }
                else
                {
                    Backspace(1);
                }
                // Keeps the popup while the caret is still past its activation index and refilters
                // with the shorter prefix. Deleting back to that point or before it closes the
                // popup.
                if (IsAutocompleteShowing && SelectionStart > autocompleteActivationIndex)
                {
                    var curString = Text.Substring(autocompleteActivationIndex, SelectionStart - autocompleteActivationIndex);
                    SetAutocompleteFilter(curString);
                }
                else
                {
                    HideAutocomplete();
                }
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Delete)
            {
                if (HasSelection)
                {
                    Insert(string.Empty);
                }
                else if (ctrl)
                {
                    // Ctrl+Delete removes up to the next token start, which from the last token is
                    // TextLength.
                    Delete(FindNextTokenStart(SelectionStart) - SelectionStart);
                }
                else
                {
                    Delete(1);
                }
                HideAutocomplete();
            }
            else if (e.KeyCode == Keys.Tab)
            {
                if (IsAutocompleteShowing)
                {
                    AcceptAutocompleteItem();
                }
                else if (Multiline)
                {
                    // Tab in multiline mode inserts four spaces, the same width that stored text
                    // gives a tab.
                    Insert("    ");
                }
            }
            else if (e.KeyCode == Keys.F6)
            {
                ShowAutocomplete();
            }
            else if (e.KeyCode == Keys.F11 && CanGoToFlowScriptPopUpWindow())
            {
                OpenPopupFlowScriptEditor();
            }
            else if (e.KeyCode == Keys.Home || e.KeyCode == Keys.Prior)
            {
                if (shift && e.KeyCode == Keys.Home)
                {
                    // Shift+Home moves the anchor to the start of the caret's line, and the caret
                    // goes to the old anchor. The selection therefore spans from the line start to
                    // the old SelectionStart.
                    int oldSelectionStart = SelectionStart;
                    SelectionStart = glyphLayoutEngine.FindLineStartIndex(SelectionEnd);
                    SelectionEnd = oldSelectionStart;
                }
                else if (e.KeyCode == Keys.Home)
                {
                    SelectionStart = glyphLayoutEngine.FindLineStartIndex(SelectionEnd);
                    SelectionLength = 0;
                }
                else // ctrl-home
                {
                    // Reached for Keys.Prior (Page Up), with or without Shift, since only Home is
                    // tested together with Shift.
                    this.SelectionStart = 0;
                    this.SelectionLength = 0;
                }

            }
            else if (e.KeyCode == Keys.End || e.KeyCode == Keys.Next)
            {
                if (shift && e.KeyCode == Keys.End)
                {
                    // Shift+End keeps SelectionStart as the anchor and puts the caret at the end
                    // of the line containing SelectionStart.
                    SelectionEnd = glyphLayoutEngine.FindLineEndIndex(SelectionStart);
                }
                else if (e.KeyCode == Keys.End)
                {
                    SelectionStart = glyphLayoutEngine.FindLineEndIndex(SelectionStart);
                    SelectionLength = 0;
                }
                else // ctrl-end
                {
                    // Keys.Next (Page Down) lands here as well.
                    SelectionStart = this.TextLength;
                    SelectionLength = 0;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Closing autocomplete and checking the popup editor are independent, so one
                // Escape press can do both.
                if (IsAutocompleteShowing)
                {
                    HideAutocomplete();
                }
                if (IsFlowScriptPopUpFormOpen())
                {
                    // discard and close popUp for editing flowscripts
                    HandleFlowScriptPopUpForm(false);
                }
            }
            else if (e.KeyCode == Keys.Left)
            {
                if (IsAutocompleteShowing)
                    HideAutocomplete();
                if (shift)
                {
                    if (ctrl)
                    {
                        SelectionEnd = FindPreviousTokenStart(SelectionEnd);
                    }
                    else if (SelectionEnd > 0)
                    {
                        // Shrinks the signed length by one, which past the anchor turns into a
                        // backward selection. It stops at index 0.
                        SelectionLength -= 1;
                    }
                }
                else if (ctrl)
                {
                    var index = FindPreviousTokenStart(SelectionEnd);
                    this.SelectionLength = 0;
                    this.SelectionStart = index;
                }
                else if (SelectionLength != 0)
                {
                    // Without Shift, an existing selection collapses to its left edge instead of
                    // the caret moving.
                    this.SelectionStart = NormalizedSelectionStart;
                    this.SelectionLength = 0;
                }
                else
                {
                    SelectionStart = Math.Max(SelectionStart - 1, 0);
                }
            }
            else if (e.KeyCode == Keys.Right)
            {
                if (IsAutocompleteShowing)
                {
                    HideAutocomplete();
                }
                if (shift)
                {
                    if (ctrl)
                    {
                        SelectionEnd = FindNextTokenStart(SelectionEnd);
                    }
                    else
                    {
                        // The SelectionLength setter clamps at the end of the text.
                        SelectionLength += 1;
                    }
                }
                else if (ctrl)
                {
                    var index = FindNextTokenStart(SelectionEnd);
                    this.SelectionLength = 0;
                    this.SelectionStart = index;

                }
                else if (SelectionLength != 0)
                {
                    this.SelectionStart = NormalizedSelectionEnd;
                    this.SelectionLength = 0;
                }
                else
                {
                    // The SelectionStart setter clamps at TextLength.
                    this.SelectionStart += 1;
                }
            }
            else if (e.KeyCode == Keys.Up)
            {
                if (IsAutocompleteShowing)
                {
                    SelectPreviousAutoCompleteItem();
                }
                else if (Multiline)
                {
                    // lineHoppingIndex is saved and restored because the selection setters
                    // recompute it from the new caret. A run of Up presses thus keeps passing the
                    // value from before the first hop rather than one recomputed on a shorter
                    // intermediate line.
                    int curHop = lineHoppingIndex;
                    int newCaretIndex = glyphLayoutEngine.FindIndexAbove(SelectionEnd, lineHoppingIndex);
                    if (shift)
                    {
                        SelectionEnd = newCaretIndex;
                    }
                    else
                    {
                        SelectionStart = newCaretIndex;
                        SelectionLength = 0;
                    }
                    lineHoppingIndex = curHop;
                }
                else if (shift)
                {
                    // In a single line, Up goes to the start and Down to the end.
                    SelectionEnd = 0;
                }
                else
                {
                    this.SelectionStart = 0;
                    this.SelectionLength = 0;
                }
            }
            else if (e.KeyCode == Keys.Down)
            {
                if (IsAutocompleteShowing)
                {
                    SelectNextAutocompleteItem();
                }
                else if (Multiline)
                {
                    // Saved and restored for the same reason as in the Up branch.
                    int curHop = lineHoppingIndex;
                    int newCaretIndex = glyphLayoutEngine.FindIndexBelow(SelectionEnd, lineHoppingIndex);
                    if (shift)
                    {
                        SelectionEnd = newCaretIndex;
                    }
                    else
                    {
                        SelectionStart = newCaretIndex;
                        // Writes the field directly, so the length is zeroed without another
                        // SelectionChanged or repaint from the property setter.
                        this.selectionLength = 0;
                    }
                    lineHoppingIndex = curHop;
                }
                else if (shift)
                {
                    SelectionEnd = TextLength;
                }
                else
                {
                    this.SelectionLength = 0;
                    this.SelectionStart = TextLength;
                }
            }
            else if (e.KeyCode == Keys.Return)
            {
                //handle ctrl-enter in scriptEditorPopUpWindow
                if (e.Modifiers == Keys.Control && IsFlowScriptPopUpFormOpen())
                {
                    HandleFlowScriptPopUpForm(true);
                }
                else if (IsAutocompleteShowing)
                {
                    AcceptAutocompleteItem();
                }
                else if (Multiline)
                {
                    // Enter in multiline mode copies the leading whitespace of the current line.
                    // For the line "    x = 1", it inserts '\r' plus four spaces, so the new line
                    // starts with the same indentation.
                    var line = GetLineAtIndex(NormalizedSelectionStart);

                    string whitespace = "";
                    if (line.Length > 0 && char.IsWhiteSpace(line[0]))
                    {
                        //tab or space
                        for (int i = 0; i < line.Length && char.IsWhiteSpace(line[i]); i++)
                        {
                            whitespace += line[i];
                        }
                    }

                    Insert(CodeEditorControl.LinebreakChar + whitespace);
                }
                else if (ReturnKey != null)
                {
                    // Single-line controls never insert a line break. Enter is raised as ReturnKey
                    // instead.
                    ReturnKey(this, EventArgs.Empty);
                }
            }
            else if (e.KeyCode == Keys.A && ctrl)
            {
                SelectAll();
                // SuppressKeyPress keeps the resulting control character from reaching OnKeyPress.
                // Ctrl+Z and Ctrl+Y need no suppression because OnKeyPress drops control
                // characters anyway.
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.C && ctrl)
            {
                if (HasSelection)
                    Clipboard.SetText(SelectedText);
                else
                    System.Media.SystemSounds.Beep.Play();
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.X && ctrl)
            {
                if (HasSelection)
                {
                    Clipboard.SetText(SelectedText);
                    Insert(string.Empty);
                }
                else
                    System.Media.SystemSounds.Beep.Play();
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.V && ctrl)
            {
                if (Clipboard.ContainsText())
                    Insert(Clipboard.GetText());
                else
                    System.Media.SystemSounds.Beep.Play();
                // Marks that the next scrollbar paint should reload ScrollerDelta from the thumb
                // position.
                isPasted = true;
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Z && ctrl)
            {
                if (CanUndo)
                    Undo();
                else
                    System.Media.SystemSounds.Beep.Play();
            }
            else if (e.KeyCode == Keys.Y && ctrl)
            {
                if (CanRedo)
                    Redo();
                else
                    System.Media.SystemSounds.Beep.Play();
            }
            // Runs for every key that reaches this point, not only the keys handled above.
            OverrideNextBlink();
        }

        private void OpenPopupFlowScriptEditor()
        {
            EditInFlowScriptPopUpWindow();
            // Puts the caret at the end of the text after the popup returns.
            SelectionStart = Text.Length;
        }

        private bool CanGoToFlowScriptPopUpWindow()
        {
            // F11 works only with focus, editing enabled, popup support on, and no popup editor
            // open anywhere in the application.
            return IsEditable && Focused && !IsFlowScriptPopUpFormOpen() && SupportsFlowScriptPopUp;
        }

        private bool CanShowScriptPopupButton()
        {
            return IsEditable && SupportsFlowScriptPopUp && !Multiline;
        }

        /// <summary>
        /// Replaces the tokens from first up to, but not including, last. When first and last are
        /// the same token, that one token is replaced. A null first means the end of the list, and
        /// a null last means through the end. For [a,b,c,d] with first b and last d, b and c are
        /// removed and the new tokens are inserted at index 1.
        /// </summary>
        void ReplaceTokenRange(IToken first, IToken last, IEnumerable<IToken> tokens)
        {
            int start = first != null ? currentTokens.IndexOf(first) : currentTokens.Count;
            int count = last != null ? currentTokens.IndexOf(last) - start : currentTokens.Count - start;
            if (first != null && first == last)
                count = 1;
            currentTokens.RemoveRange(start, count);
            currentTokens.InsertRange(start, tokens);
        }

        /// <summary>
        /// If there's a selection, replaces the selected text. If not, inserts at the current location.
        /// </summary>
        public void Insert(string s)
        {
            ToggleTypingTimer(stop: true);
            string text2 = Text ?? String.Empty;
            int start, end;
            GetNormalizedSelection(out start, out end);

            PushUndo(start, end);

            string nextText = text2.Substring(0, start) + s + text2.Substring(start + end);
            SetTextUsingQuickTokenizerIfAvailable(nextText);
            SelectionStart = TextLength - (text2.Length - start - end);
            SelectionLength = 0;
            ToggleTypingTimer(stop: false);
            OnTextInserted(new TextInsertedEventArgs() { Text = s });
        }

        /// <summary>
        /// Removes count characters before the selection start and moves the caret back by count.
        /// When start - count is below 0, for example Backspace at position 0, the text stays as it
        /// was, but an undo entry and an empty TextInserted are still produced.
        /// </summary>
        private void Backspace(int count)
        {
            ToggleTypingTimer(stop: true);

            string text2 = Text ?? String.Empty;
            int start, end;
            GetNormalizedSelection(out start, out end);

            PushUndo(start, end);

            if (start - count >= 0)
            {
                string nextText = text2.Substring(0, start - count) + text2.Substring(start);
                SetTextUsingQuickTokenizerIfAvailable(nextText);
                // SetText leaves a non-empty selection as it was, so this steps back from the old
                // caret.
                if (SelectionStart > 0)
                {
                    SelectionStart -= count;
                }
            }
            OnTextInserted(new TextInsertedEventArgs() { Text = "" });
            ToggleTypingTimer(false);
        }

        /// <summary>
        /// Removes count characters after the selection start and leaves the caret in place. If
        /// that would run past the end, as with Delete at TextLength, the text is unchanged, but an
        /// undo entry is still pushed. Unlike Insert and Backspace, it leaves the typing timer
        /// alone and raises no TextInserted.
        /// </summary>
        private void Delete(int count)
        {
            string text2 = Text ?? String.Empty;
            int start, end;
            GetNormalizedSelection(out start, out end);

            PushUndo(start, end);
            if (start + count <= TextLength)
            {
                string nextText = text2.Substring(0, start) + text2.Substring(start + count);
                SetTextUsingQuickTokenizerIfAvailable(nextText);
            }
        }
        #endregion

        #region Quick Tokenizer

        /// <summary>
        /// Runs full tokenization on a thread-pool task over a copy of the text. The await resumes
        /// on the UI thread's context, and the result is applied only if the text is still the
        /// same. Results for an older keystroke therefore never replace tokens for newer text.
        /// </summary>
        async void BeginTokenize()
        {
            string text = Text;
            var result = await Task<TokenizedText>.Factory.StartNew(() => tokenizer.Tokenize(text ?? ""));
            if (Text == text)
            {
                SetTokenizedText(result);
                Invalidate();
            }
        }

        public event EventHandler Tokenized;

        protected void OnTokenized()
        {
            if (Tokenized != null)
                Tokenized(this, EventArgs.Empty);
        }

        void QuickTokenize()
        {
            // Runs on the calling thread, so the tokens match the new text before the next paint.
            var result = QuickTokenizer.Tokenize(Text ?? "");
            SetTokenizedText(result);
        }

        void Tokenize()
        {
            var result = tokenizer.Tokenize(Text ?? "");
            SetTokenizedText(result);
            ThrowIfTokensNotContinuous(Text, currentTokens);
        }

        /// <summary>
        /// Tokens sharing both Start and Length are collapsed to one before validation. Cached
        /// rectangles are dropped because they belong to the old tokens. Tokenized is raised only
        /// after the continuity check passes.
        /// </summary>
        void SetTokenizedText(TokenizedText tokenizedText)
        {
            currentTokens = tokenizedText.Tokens
                .Distinct(t => new { t.Start, t.Length })
                .ToList();
            currentErrorRanges = tokenizedText.Errors.ToList();
            tokenRectangles.Clear();

            ThrowIfTokensNotContinuous(Text, currentTokens);
            OnTokenized();
        }

        /// <summary>
        /// Tokens must tile the text exactly, in order: the first starts at 0, each starts where
        /// the previous one ended, and the last ends at the text length. Empty text must have no
        /// tokens. For text "ab c", tokens (0,2) and (3,1) fail with a gap at position 2.
        /// </summary>
        void ThrowIfTokensNotContinuous(string text, IEnumerable<IToken> tokens)
        {
            text = text ?? "";
            tokens = tokens.ToList();
            if (text.Length == 0)
            {
                if (tokens.Any())
                {
                    throw new BadTokenizerException("An empty text must not have any tokens");
                }
                else
                {
                    return;
                }
            }
            if (!tokens.Any())
            {
                throw new BadTokenizerException("No tokens found");
            }
            if (tokens.First().Start != 0)
            {
                throw new BadTokenizerException("The first token does not start at 0");
            }
            int pos = 0;
            foreach (var token in tokens)
            {
                if (token.Start != pos)
                {
                    throw new BadTokenizerException(String.Format("Found a token gap at text position {0}", pos));
                }
                pos += token.Length;
            }
            if (pos != text.Length)
            {
                throw new BadTokenizerException("The last token didn't reach the end of the text");
            }
        }
        #endregion
        #region Layout

        int CaretX { get { return CaretPoint.X; } }

        /// <summary>
        /// Converts the caret's layout coordinates to control pixels by adding the margin and
        /// subtracting the scroll.
        /// </summary>
        Point CaretPoint
        {
            get
            {
                Point pt = glyphLayoutEngine.GetCharacterLocation(CaretIndex);
                int x = pt.X + margin - HScrollOffset;
                int y = pt.Y + margin - VScrollOffset;
                return new Point(x, y);
            }
        }

        /// <summary>
        /// Horizontally, a caret past the right edge scrolls so it sits at that edge, and a caret
        /// left of the view scrolls to its X minus the margin. With a 275 px area, offset 0 and
        /// caret X 300, the offset becomes 25. Vertically, in multiline mode only, a caret below
        /// the view scrolls so its whole line shows, capped at MaxVScrollOffset. A caret above the
        /// view scrolls to one pixel above it.
        /// </summary>
        void ScrollToCaret()
        {
            var caretX = GetCharacterAbsoluteX(CaretIndex);
            if (caretX > (HScrollOffset + TextArea.Width))
            {
                HScrollOffset = caretX - TextArea.Width;
            }
            else if (caretX < HScrollOffset)
            {
                HScrollOffset = caretX - margin;
            }

            if (Multiline)
            {
                var caretY = GetCharacterAbsoluteY(CaretIndex);
                if (caretY > (VScrollOffset + TextArea.Height))
                {
                    VScrollOffset = Math.Min(caretY - TextArea.Height + glyphLayoutEngine.LineHeight, MaxVScrollOffset);
                }
                else if (caretY < VScrollOffset)
                {
                    VScrollOffset = Math.Max(caretY - 1, 0);
                }
            }
        }

        /// <summary>
        /// Only the lower bound is clamped here. SetText compares against MaxHScrollOffset itself.
        /// </summary>
        int HScrollOffset
        {
            get { return hScrollOffset; }
            set {
                hScrollOffset = Math.Max(value, 0);
                Invalidate();
            }
        }

        /// <summary>
        /// The difference between the character indexes the engine returns at x = 0 and at x =
        /// TextLength on the first row.
        /// </summary>
        int MaxHScrollOffset
        {
            get
            {
                int left = glyphLayoutEngine.GetCharacterIndexAtPoint(new Point(0, 0));
                int right = glyphLayoutEngine.GetCharacterIndexAtPoint(new Point(TextLength, 0));
                return right - left;
            }
        }

        int VScrollOffset
        {
            get { return vScrollOffset; }
            set
            {
                vScrollOffset = Math.Max(value, 0);
                Invalidate();
            }
        }

        /// <summary>
        /// With 30 lines of 15 px (450 px total) and a 150 px text area, the maximum is 300. It is
        /// 0 when everything fits.
        /// </summary>
        int MaxVScrollOffset
        {
            get
            {
                int totalHeight = glyphLayoutEngine.LineCount * glyphLayoutEngine.LineHeight;
                return Math.Max(0, totalHeight - TextArea.Height);
            }
        }

        /// <summary>
        /// The same comparison decides whether the scroll thumb is painted.
        /// </summary>
        bool HasVerticalScrollBar
        {
            get
            {
                return
                    glyphLayoutEngine.LineCount * glyphLayoutEngine.LineHeight > TextArea.Height;
            }
        }

        /// <summary>
        /// Converts the engine's boxes to control pixels. Returns nothing for a non-positive
        /// length.
        /// </summary>
        IEnumerable<Rectangle> GetRangeRectangles(int start, int length)
        {
            if (length > 0)
            {
                return glyphLayoutEngine
                    .GetRangeBoundingBoxes(start, length)
                    .Select(r => new Rectangle(
                        r.Left + margin - HScrollOffset,
                        r.Top + margin - VScrollOffset,
                        r.Width,
                        r.Height));
            }
            else
            {
                return Enumerable.Empty<Rectangle>();
            }
        }

        IEnumerable<Rectangle> GetSelectionRectangles()
        {
            int start = 0;
            int length = 0;
            GetNormalizedSelection(out start, out length);

            return GetRangeRectangles(start, length);
        }

        /// <summary>
        /// The inverse of the painting offset: converts control pixels to layout coordinates before
        /// asking the engine.
        /// </summary>
        int GetCharacterIndexAtPoint(Point point)
        {
            return glyphLayoutEngine.GetCharacterIndexAtPoint(new Point(
                point.X - margin + HScrollOffset,
                point.Y - margin + VScrollOffset));
        }

        /// <summary>
        /// Linear search. Returns null at TextLength or beyond, since no token covers that index.
        /// </summary>
        IToken GetTokenAtIndex(int index)
        {
            foreach (var token in currentTokens)
            {
                if (index >= token.Start && index < token.Start + token.Length)
                {
                    return token;
                }
            }
            return null;
        }

        IToken GetTokenAtPoint(Point point)
        {
            return GetTokenAtIndex(GetCharacterIndexAtPoint(point));
        }

        int GetCharacterAbsoluteX(int index)
        {
            return glyphLayoutEngine.GetCharacterLocation(index).X + margin;
        }

        int GetCharacterAbsoluteY(int index)
        {
            return glyphLayoutEngine.GetCharacterLocation(index).Y + margin;
        }

        /// <summary>
        /// Builds a rectangle from the X positions of the first character and the one just past the
        /// range, one line high, offset by the text area's top-left corner. The top comes from the
        /// first character's line.
        /// </summary>
        Rectangle GetTextRectangleNoScroll(int index, int length)
        {
            if (glyphLayoutEngine == null)
                throw new Exception("Internal error: Layout engine is null.");
            Point start = glyphLayoutEngine.GetCharacterLocation(index);
            Point end = glyphLayoutEngine.GetCharacterLocation(index + length);
            Rectangle textArea = this.TextArea;
            int height = glyphLayoutEngine.LineHeight;
            return new Rectangle(start.X + textArea.Left, textArea.Top + start.Y, end.X - start.X, height);
        }

        Rectangle OffsetRectangleWithScroll(Rectangle rect)
        {
            return new Rectangle(
                rect.Left - HScrollOffset,
                rect.Top - VScrollOffset,
                rect.Width,
                rect.Height);
        }

        /// <summary>
        /// Width reserved for the popup button, or 0 when the button is hidden.
        /// </summary>
        int FlowScriptPopButtonUpMargin
        {
            get
            {
                if (!CanShowScriptPopupButton())
                {
                    return 0;
                }
                return GetPopupButtonBoundsRectangle().Width;
            }
        }


        /// <summary>
        /// Skipped once the engine is disposed. The engine receives the current text (empty for
        /// null), the text area and the wrap flag.
        /// </summary>
        void DoLayout()
        {
            if (HasLayoutEngine)
            {
                glyphLayoutEngine.DoLayout(text ?? "", TextArea, this.WrapText);
            }
        }

        /// <summary>
        /// Example: a single-line control 300 px wide with the popup button gives 300 - 8 - 0 - 3 -
        /// 14 = 275 px of width and Height - 8 of height. Multiline mode subtracts the 12 px
        /// scrollbar; the button width is subtracted only while the button shows, which excludes
        /// multiline.
        /// </summary>
        Rectangle TextArea
        {
            get
            {
                return new Rectangle(
                    margin,
                    margin,
                    Width
                        - (2 * margin)
                        - (Multiline ? scrollbarWidth : 0)
                        - overflowIndicatorMargin
                        - FlowScriptPopButtonUpMargin,
                    Height - (2 * margin));
            }
        }
        #endregion

        /// <summary>
        /// CRLF and LFCR come first in the pattern, so each pair becomes a single '\r'. For
        /// example, "a\r\nb\nc" becomes "a\rb\rc".
        /// </summary>
        string NormalizeLinebreaks(string input)
        {
            return lineBreakNormalizer.Replace(input, "\r");
        }

        /// <summary>
        /// Each tab becomes four spaces, whatever column it is in.
        /// </summary>
        string NormalizeTabs(string input)
        {
            return input.Replace("\t", "    ");
        }
        static Regex lineBreakNormalizer = new Regex(@"\r\n|\n\r|\n|\r", RegexOptions.Compiled);

        /// <summary>
        /// When not editable, WM_NCHITTEST is answered with HTTRANSPARENT, so the control ignores
        /// mouse input and the window beneath it gets the hit test instead. The designer keeps
        /// normal hit testing.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (!isEditable && !DesignMode) 
            {
                if (m.Msg == 0x84) // WM_NCHITTEST
                {
                    m.Result = new IntPtr(-1); // HTTRANSPARENT
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        #region MouseSelectionMode enum

        /// <summary>
        /// How dragging extends a selection after the press that began it: a single click uses
        /// Character, a double click uses Token, and a triple click in multiline mode uses
        /// Paragraph.
        /// </summary>
        enum MouseSelectionMode
        {
            Character,
            Token,
            Paragraph
        }

        #endregion
    }
}
