/*
 * A borderless popup form that lists AutocompleteListItem entries in an owner-drawn list box
 * beside a thin custom scrollbar, without taking focus from the window that shows it. The owner
 * moves the selection through SelectNext, SelectPrevious and DoScroll, and those methods and a
 * mouse click call InitScrollBar to keep the scrollbar in line with the list's top index. A
 * double-click on an item is reported by its index through ItemDoubleClicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.CodeEditor
{
	public class AutocompleteWindow : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private NoFocusListbox autocompleteList;
		private ThinScrollbar thinScrollbar;

		public AutocompleteWindow()
		{
			this.InitializeComponent();
			// The disabled list gets no mouse input of its own, so clicks over it reach this
			// form's mouse handlers, which map the point to an item with IndexFromPoint.
			autocompleteList.Enabled = false;
			autocompleteList.DrawMode = DrawMode.OwnerDrawFixed;
			autocompleteList.DrawItem += new DrawItemEventHandler(AutocompleteList_DrawItem);
			// Every row gets the height of a measured sample icon with sample text, so rows match
			// what Render draws.
			using (var gr = autocompleteList.CreateGraphics())
				autocompleteList.ItemHeight = IconAndTextRenderer.Measure(Icons.recordset, "Ty", autocompleteList.Font, gr, FontStyle.Regular).Height;
			autocompleteList.SelectedIndexChanged += autocompleteList_SelectedIndexChanged;
		}

		private void autocompleteList_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		public event EventHandler<ItemDoubleClickedEventArgs> ItemDoubleClicked;

		void AutocompleteList_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			AutocompleteListItem item = (AutocompleteListItem)autocompleteList.Items[e.Index];
			IconAndTextRenderer.Render(
				e.Bounds.Left, 
				e.Bounds.Top,
				item.Image,
				item.Text,
				e.Font,
				e.Graphics,
				item.FontStyle);
		}


		public void DoScroll(int delta)
		{
			// A positive delta sends an Up key, and zero or negative sends Down, to whichever
			// window has keyboard focus.
			System.Windows.Forms.SendKeys.Send(delta > 0 ? "{UP}" : "{DOWN}");
			InitScrollBar();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			var i = autocompleteList.IndexFromPoint(e.Location);
			if (i >= 0)
			{
				this.autocompleteList.SelectedIndex = i;
				InitScrollBar();
			}
		}

		public void InitScrollBar()
		{
			thinScrollbar.TotalItems = autocompleteList.Items.Count;
			thinScrollbar.CurrentTop = autocompleteList.TopIndex;

			var sum = 0;
			int n = 0;
			// Counts the rows from TopIndex that fit fully within the form height: for example, a
			// height of 172 and rows of 17 give 10 rows, since the eleventh would end at 187.
			for (int i = autocompleteList.TopIndex; i < autocompleteList.Items.Count; i++)
			{
				sum += autocompleteList.ItemHeight;
				if (sum > this.Height)
					break;
				n++;
			}
			thinScrollbar.VisibleItemsCount = n;
			thinScrollbar.ItemHeight = autocompleteList.ItemHeight;
			thinScrollbar.Refresh();
		}


		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			var i = autocompleteList.IndexFromPoint(e.Location);
			if (i >= 0)
			{
				if (ItemDoubleClicked != null)
					ItemDoubleClicked(this, new ItemDoubleClickedEventArgs() { Index = i });
			}
		}

		public ListBox AutocompleteList => autocompleteList;

		public void SelectNext()
		{
			if(autocompleteList.SelectedIndex < this.autocompleteList.Items.Count - 1)
			{
				this.autocompleteList.SelectedIndex++;
				InitScrollBar();
			}
		}

		public void SelectPrevious()
		{
			if (autocompleteList.SelectedIndex > 0)
			{
				this.autocompleteList.SelectedIndex--;
				InitScrollBar();
			}
		}

		public string SelectedText
		{
			get
			{
				if (autocompleteList.SelectedIndex >= 0)
					return autocompleteList.SelectedItem.ToString();
				return string.Empty;
			}
		}

		public AutocompleteListItem SelectedItem
		{
			get { return autocompleteList.SelectedItem as AutocompleteListItem; }
		}

		public class ItemDoubleClickedEventArgs : EventArgs
		{
			public int Index { get; set; }
		}

		private void InitializeComponent()
		{
			this.autocompleteList = new ElbeRix.Flow.Designer.CodeEditor.NoFocusListbox();
			this.thinScrollbar = new ElbeRix.Flow.Designer.CodeEditor.ThinScrollbar();
			this.SuspendLayout();
			// 
			// autocompleteList
			// 
			this.autocompleteList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.autocompleteList.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.autocompleteList.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.autocompleteList.FormattingEnabled = true;
			this.autocompleteList.IntegralHeight = false;
			this.autocompleteList.Location = new System.Drawing.Point(1, 1);
			this.autocompleteList.Name = "autocompleteList";
			this.autocompleteList.ScrollAlwaysVisible = true;
			this.autocompleteList.Size = new System.Drawing.Size(284, 170);
			this.autocompleteList.TabIndex = 0;
			// 
			// thinScrollbar
			// 
			this.thinScrollbar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.thinScrollbar.CurrentTop = 0;
			this.thinScrollbar.ItemHeight = 0;
			this.thinScrollbar.Location = new System.Drawing.Point(285, 1);
			this.thinScrollbar.Name = "thinScrollbar";
			this.thinScrollbar.Size = new System.Drawing.Size(10, 170);
			this.thinScrollbar.TabIndex = 1;
			this.thinScrollbar.Text = "customScrollBar1";
			this.thinScrollbar.TotalItems = 0;
			this.thinScrollbar.VisibleItemsCount = 0;
			// 
			// AutocompleteWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlText;
			this.ClientSize = new System.Drawing.Size(296, 172);
			this.Controls.Add(this.autocompleteList);
			this.Controls.Add(this.thinScrollbar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "AutocompleteWindow";
			this.ShowInTaskbar = false;
			this.Text = "AutocompleteWindow";
			this.ResumeLayout(false);

		}

		protected override bool ShowWithoutActivation
		{
			get
			{
				return true;
			}
		}

		protected override void DefWndProc(ref Message m)
		{
			// Clicks on the popup therefore never activate it, which matches ShowWithoutActivation
			// when it is shown.
			if(m.Msg == 0x0021 /*mouse activate*/)
			{
				m.Result = (IntPtr)(3/*mouse activate no activate*/);
				return;
			}
			base.DefWndProc(ref m);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

	}
}
