// Stand-in for the ScintillaNET code editor (not served here): a multi-line text box with the members the
// REST connector's designer (049) and the database command editor (079) call. Lexers, margins, styles and indentation settings are kept and not drawn;
// the completion list is shown as a context menu that inserts the picked word.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ScintillaNET
{
    public partial class Scintilla : TextBox, INativeScintilla
    {
        public Scintilla()
        {
            Multiline = true;
            ScrollBars = ScrollBars.Both;
            WordWrap = false;
            AcceptsTab = true;
            AutoComplete = new AutoComplete(this);
        }

        public ConfigurationManager ConfigurationManager { get; } = new ConfigurationManager();
        public MarginCollection Margins { get; } = new MarginCollection();
        public Indentation Indentation { get; } = new Indentation();
        public StyleCollection Styles { get; } = new StyleCollection();
        public Lexing Lexing { get; } = new Lexing();
        public AutoComplete AutoComplete { get; }
        /// <summary>
        /// A new object on each read, so setting its members does not move the caret, unlike
        /// ScintillaNET's Caret.
        /// </summary>
        public Caret Caret => new Caret { LineNumber = LineFromPosition(SelectionStart), Position = SelectionStart };
        public new List<string> Lines => base.Lines.ToList();

        public int CurrentPos
        {
            get => SelectionStart;
            set => SelectionStart = value;
        }

        public int PositionFromPoint(int x, int y) => GetCharIndexFromPosition(new Point(x, y));

        void INativeScintilla.AutoCSetChooseSingle(bool chooseSingle) => AutoComplete.ChooseSingle = chooseSingle;
    }

    public interface INativeScintilla
    {
        void AutoCSetChooseSingle(bool chooseSingle);
    }

    public class ConfigurationManager
    {
        public string Language { get; set; }
        public string CustomLocation { get; set; }
    }

    public enum MarginType { Symbol, Number }

    public class Margin
    {
        public MarginType Type { get; set; }
        public int Width { get; set; }
    }

    public class MarginCollection
    {
        private readonly Dictionary<int, Margin> margins = new Dictionary<int, Margin>();
        public Margin this[int index] => margins.TryGetValue(index, out var m) ? m : margins[index] = new Margin();
    }

    public enum SmartIndent { None, Simple }

    public class Indentation
    {
        public SmartIndent SmartIndentType { get; set; }
        public bool ShowGuides { get; set; }
    }

    public static class StylesCommon { public const int Default = 32; }

    public class Style
    {
        public Font Font { get; set; }
        public float Size { get; set; }
    }

    public class StyleCollection
    {
        private readonly Dictionary<int, Style> styles = new Dictionary<int, Style>();
        public Style this[int index] => styles.TryGetValue(index, out var s) ? s : styles[index] = new Style();
    }

    /// <summary>
    /// Does nothing here; ScintillaNET recolours the text.
    /// </summary>
    public class Lexing { public void Colorize() { } }

    public class Caret
    {
        public int LineNumber { get; set; }
        public int Position { get; set; }
    }

    public class AutoComplete
    {
        private readonly Scintilla owner;
        internal AutoComplete(Scintilla owner) => this.owner = owner;

        public string StopCharacters { get; set; }
        public bool DropRestOfWord { get; set; }
        public bool ChooseSingle { get; set; }
        public bool IsCaseSensitive { get; set; }
        public int MaxHeight { get; set; }
        /// <summary>The list is shown as a context menu, which closes when a word is picked.</summary>
        public bool IsActive => menu?.Visible == true;
        private ContextMenuStrip menu;
        public List<string> List { get; } = new List<string>();

        /// <summary>Offers the words at the caret; the picked one replaces the last lengthEntered characters.</summary>
        public void Show(int lengthEntered, IEnumerable<string> list)
        {
            List.Clear();
            List.AddRange(list);
            if (ChooseSingle && List.Count == 1)
            {
                Insert(lengthEntered, List[0]);
                return;
            }
            menu = new ContextMenuStrip();
            foreach (var word in List)
            {
                menu.Items.Add(word, null, (s, e) => Insert(lengthEntered, word));
            }
            menu.Show(owner, owner.GetPositionFromCharIndex(owner.CurrentPos));
        }

        private void Insert(int lengthEntered, string word)
        {
            var start = System.Math.Max(0, owner.CurrentPos - lengthEntered);
            owner.Text = owner.Text.Substring(0, start) + word + owner.Text.Substring(owner.CurrentPos);
            owner.CurrentPos = start + word.Length;
        }
    }
}
