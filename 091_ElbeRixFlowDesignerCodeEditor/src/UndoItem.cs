/*
 * Stores a text snapshot with a selection start and length. The constructor chains this() so the
 * struct is fully set before its properties are assigned.
 */
namespace ElbeRix.Flow.Designer.CodeEditor
{
    public struct UndoItem
    {
        public UndoItem(string text, int start, int length)
            : this()
        {
            this.Text = text;
            this.SelectionStart = start;
            this.SelectionLength = length;
        }

        public string Text { get; set; }
        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }
    }
}
