using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.CodeEditor
{
	/// <summary>
	/// The larger editor that F11 opens for a one-line script: a multi-line code editor with the
	/// same tokenizer. Ctrl+Enter keeps the edited text, Escape throws it away; OutputText holds
	/// the text to take over (the bound text until an edit is kept).
	/// </summary>
	public class FlowScriptPopUpForm : Form
	{
		private readonly CodeEditorControl editor = new CodeEditorControl { Dock = DockStyle.Fill, Multiline = true };

		public FlowScriptPopUpForm()
		{
			Text = "FlowScript";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(640, 400);
			Controls.Add(editor);
		}

		public string OutputText { get; private set; }

		public void Bind(string text, ITokenizer tokenizer)
		{
			OutputText = text;
			editor.Text = text;
			if (tokenizer != null)
				editor.Tokenizer = tokenizer;
		}

		public void BeforeFormClose(bool saveText)
		{
			if (saveText)
				OutputText = editor.Text;
			Close();
		}
	}
}
