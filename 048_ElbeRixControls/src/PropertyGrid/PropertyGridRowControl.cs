/*
 * Renders one row of a property grid: a label column with optional indentation, expander arrow and
 * 16x16 image, followed by a panel that hosts the row's editor control. Mouse handling splits
 * clicks between the expander glyph, which toggles IsExpanded, and a 4-pixel strip at the label
 * edge that drives column resizing through the owning AmazingPropertyGrid. Expansion changes are
 * pushed to the grid via ToggleChildRowsVisible, and the row follows its item's sub-adapter so it
 * can collapse or auto-expand when that adapter's CanExpand flips. Most setters only store a value
 * and invalidate, leaving all drawing to OnPaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls.PropertyGrid
{
    // ReSharper disable once HollowTypeName
    public class PropertyGridRowControl : UserControl
    {
        /// <summary>
        /// Width in pixels of the left status strip and the gap before the glyph and label; also
        /// the base unit of the padding added in OptimalLabelAreaWidth.
        /// </summary>
        private const int PaddingSize = 3;
        private static readonly Font LabelFont = new Font("Segoe UI", 8f, FontStyle.Regular);

        private int _indentationLevel;
        private string _labelText = "";
        private bool _isResizing;
        private bool _isExpandable;
        private bool _isExpanded;
        private bool _isMouseOverExpander;
        private Image _image;
        private string toolTipText;
        private ToolTip _tooltip;
        private IPropertyGridItem _item;

        /// <summary>
        /// Right edge of the label column in row coordinates; stays at 80 until SetLabelWidth is
        /// called.
        /// </summary>
        public int LabelWidth { get; private set; } = 80;

        public PropertyGridRowControl(AmazingPropertyGrid grid)
        {
            // Assigned before the other steps because the IsExpanded setter and the resize
            // handling call into the grid.
            PropertyGrid = grid;
            InitializeComponent();
            // Defaults to expandable until the Item setter recomputes it from the item's
            // sub-adapter.
            IsExpandable = true;
            DoubleBuffered = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            CreateTooltip();
            base.OnLoad(e);
        }

        public IPropertyGridItem Item
        {
            get => _item;
            set
            {
                _item = value;
                // Treated as not expandable when the item has no sub-adapter; the subscription
                // below keeps the flag current afterwards and is removed in Dispose.
                IsExpandable = _item.SubAdapter != null && _item.SubAdapter.CanExpand;

                if (_item.SubAdapter != null)
                {
                    _item.SubAdapter.CanExpandChanged += SubAdapterOnCanExpandChanged;
                }
            }
        }

        private void SubAdapterOnCanExpandChanged(object sender, EventArgs eventArgs)
        {
            // The previous value is kept so a change from non-expandable to expandable can be told
            // apart from a repeat notification.
            var expandable = IsExpandable;
            IsExpandable = _item.SubAdapter.CanExpand;

            if (!IsExpandable)
            {
                // A row that can no longer expand is collapsed, which also hides its child rows
                // through the grid.
                IsExpanded = false;
            }

            if (!expandable && IsExpandable)
            {
                // Expands automatically only on the false-to-true transition, so an already
                // expandable row keeps its current state.
                IsExpanded = true;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _isMouseOverExpander = false;
            Cursor = Cursors.Default;
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_isResizing)
            {
                // While dragging, the whole grid's label column follows the cursor, clamped to the
                // grid's minimum, e.g. e.X = 20 with MinLabelWidth 50 gives 50.
                PropertyGrid.SetLabelColumnWidth(Math.Max(e.X, PropertyGrid.MinLabelWidth));
            }
            else
            {
                if (IsExpandable)
                {
                    var expansionRect = ExpansionGlyphRect;
                    var newMouseOver = expansionRect.Contains(e.Location);
                    // Repaints only the glyph area, and only when the hover state actually
                    // changes, to avoid redrawing on every mouse move.
                    if (newMouseOver != _isMouseOverExpander)
                    {
                        _isMouseOverExpander = newMouseOver;
                        Invalidate(expansionRect);
                    }
                }
                // Shows the horizontal-resize cursor when over the strip from LabelWidth to
                // LabelWidth + 4.
                Cursor = ResizeRect.Contains(e.Location) ? Cursors.SizeWE : Cursors.Default;
            }

            base.OnMouseMove(e);
        }

        public event Action<int> ResizeEnded;

        protected override void OnMouseUp(MouseEventArgs e)
        {
            EndResize();

            // Raised on every mouse release, including when no resize took place, and carries this
            // row's LabelWidth.
            ResizeEnded?.Invoke(LabelWidth);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (IsExpandable)
            {
                // A click on the expander toggles expansion and returns, so it never also begins a
                // resize.
                if (ExpansionGlyphRect.Contains(e.Location))
                {
                    IsExpanded = !IsExpanded;
                    return;
                }
            }
            if (ResizeRect.Contains(e.Location))
            {
                BeginResize();
            }
        }

        private AmazingPropertyGrid PropertyGrid { get; }

        private void BeginResize()
        {
            _isResizing = true;
        }

        private void EndResize()
        {
            _isResizing = false;
        }

        public bool IsExpandable
        {
            get => _isExpandable;
            set
            {
                _isExpandable = value;
                Invalidate();
            }
        }

        public bool HasExpandableSiblings { get; set; }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    // Called only when the value actually changes; the grid receives this row and
                    // decides which child rows to show or hide.
                    PropertyGrid.ToggleChildRowsVisible(this);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Each level indents by 12 pixels, e.g. level 2 gives 24.
        /// </summary>
        private int IndentationWidth => _indentationLevel * 12;

        private Rectangle ResizeRect => new Rectangle(LabelWidth, 0, 4, Height);
        /// <summary>
        /// 16-pixel-wide column starting after the padding and indentation, e.g. level 2 gives x =
        /// 27 to 43.
        /// </summary>
        private Rectangle ExpansionGlyphRect => new Rectangle(PaddingSize + IndentationWidth, 0, 16, Height);
        private Rectangle LabelRect
        {
            get
            {
                // Space for the glyph is also reserved when only siblings are expandable, so
                // labels stay aligned across sibling rows; e.g. level 1 gives left = 3 + 16 + 12 =
                // 31 and, with LabelWidth 80, a width of 49.
                var left = PaddingSize + ((IsExpandable || HasExpandableSiblings) ? ExpansionGlyphRect.Width : 0) + IndentationWidth;
                return new Rectangle(left, 0, LabelWidth - left, Height - 2);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (DesignMode) return;

            e.Graphics.Clear(Color.White);

            // An invalid item gets a red strip in the leftmost padding column.
            if (!Item.IsValid) //this item is not valid
            {
                e.Graphics.FillRectangle(Brushes.Red, new Rectangle(new Point(0, 0), new Size(PaddingSize, Height)));
            }

            // When invalid and focused, the gray focus strip moves one padding width to the right
            // so it sits beside the red strip instead of covering it.
            if (!Item.IsValid && IsFocused) //this item is not valid and focused
            {
                e.Graphics.FillRectangle(Brushes.LightGray, new Rectangle(new Point(PaddingSize, 0), new Size(PaddingSize, Height)));
            }
            else
            {
                if (IsFocused)
                {
                    e.Graphics.FillRectangle(Brushes.LightGray, new Rectangle(new Point(0, 0), new Size(PaddingSize, Height)));
                }
            }


            // Full-width items draw no label and no separator, since their editor spans the row.
            if (!string.IsNullOrEmpty(LabelText) && !Item.FullWidth)
            {
                var labelColor = Enabled ? Color.Black : Color.Gray;
                TextRenderer.DrawText(e.Graphics, _labelText, LabelFont, LabelRect, labelColor, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
                // Vertical separator drawn one pixel left of the editor panel, which SetLabelWidth
                // places at LabelWidth + 5.
                e.Graphics.DrawLine(Pens.LightGray, editorPanel.Left - 1, 0, editorPanel.Left - 1, Height);
            }


            if (IndentationLevel > 0)
            {
                e.Graphics.FillRectangle(Brushes.LightGray, new Rectangle(PaddingSize, 0, IndentationWidth, Height));
            }

            if (IsExpandable)
            {
                DrawExpansionGlyph(e.Graphics, ExpansionGlyphRect, IsExpanded, _isMouseOverExpander);
            }

            if (Image != null)
            {
                // Drawn 18 pixels left of the label edge and centred vertically; the Image
                // setter's 16x16 limit keeps it inside that space.
                e.Graphics.DrawImageUnscaled(Image, LabelWidth - 18, Height / 2  - Image.Height / 2);
            }

            // Bottom border on the last pixel row; the editor height plus one set in EditorControl
            // leaves room for it.
            e.Graphics.DrawLine(Pens.LightGray, 0, Height - 1, Width, Height - 1);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                base.OnPaintBackground(e);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public Image Image
        {
            get => _image;
            set
            {
                if (value != null)
                {
                    // Larger images are rejected here so OnPaint can draw them unscaled in a fixed
                    // 18-pixel slot.
                    if (value.Size.Width > 16 || value.Size.Height > 16)
                    {
                        throw new Exception("Maximum image size is 16x16");
                    }
                }
                _image = value;
                Invalidate();
            }
        }

        public string LabelText
        {
            get => _labelText;
            set
            {
                _labelText = value;
                Invalidate();
            }
        }

        public string ToolTipText
        {
            get => toolTipText;
            set
            {
                toolTipText = value;
                // Refreshes the tooltip text immediately; CreateTooltip reuses the existing
                // ToolTip instead of creating a new one each time.
                CreateTooltip();
            }
        }

        public int IndentationLevel
        {
            get => _indentationLevel;
            set
            {
                _indentationLevel = value;
                Invalidate();
            }
        }

        public int OptimalLabelAreaWidth
        {
            get
            {
                // A Graphics is created just for measuring and disposed at the end of the block.
                using (var g = CreateGraphics())
                {
                    // Adds up the same parts that OnPaint draws, e.g. text 50 + padding 3 + image
                    // 22 + glyph 16 + level 1 indent 12 = 103.
                    var width = (int)g.MeasureString(_labelText, LabelFont).Width;
                    width += PaddingSize;
                    if (Image != null)
                    {
                        width += 16 + PaddingSize * 2;
                    }
                    if (IsExpandable || HasExpandableSiblings)
                    {
                        width += ExpansionGlyphRect.Width;
                    }
                    width += IndentationWidth;

                    // Full-width items report 0 so they do not influence the grid's label column
                    // width.
                    return Item.FullWidth ? 0 : width;
                }
            }
        }

        public void SetLabelWidth(int width)
        {
            // Adds 5 pixels of slack to the requested width and never goes below 0, e.g. 100 gives
            // LabelWidth 105.
            LabelWidth = Math.Max(0, width + 5);
            // Anchoring is switched off while the panel is moved and resized, then restored so it
            // keeps stretching with the row on later size changes.
            editorPanel.Anchor = AnchorStyles.None;
            // Editor starts 5 pixels after the label column, e.g. LabelWidth 105 puts it at x =
            // 110 and gives it the rest of the client width.
            editorPanel.Left = LabelWidth + 5;
            editorPanel.Width = ClientSize.Width - editorPanel.Left;
            editorPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }

        public Control EditorControl
        {
            get
            {
                return editorPanel.Controls.Count > 0 ? editorPanel.Controls[0] : null;
            }
            set
            {
                // Only one editor is hosted at a time; setting null leaves the panel empty, and
                // the getter then returns null.
                editorPanel.Controls.Clear();
                if (value != null)
                {
                    // Keeps the row height tied to the editor, never below MinimumSize.Height,
                    // plus one pixel for the bottom border line.
                    value.SizeChanged += (sender, args) =>
                    {
                        Height = Math.Max(value.Height, MinimumSize.Height) + 1;
                        Invalidate();
                    };
                    Height = Math.Max(value.Height, MinimumSize.Height) + 1;
                    editorPanel.Controls.Add(value);
                    value.Dock = DockStyle.Fill;
                }
            }
        }

        private bool isFocused;

        public bool IsFocused
        {
            get => isFocused;
            set
            {
                isFocused = value;
                // Refresh repaints synchronously, so the focus strip updates at once instead of
                // waiting for a later paint.
                Refresh();
            }
        }

        private static void DrawExpansionGlyph(Graphics graphics, Rectangle rect, bool open, bool hover)
        {
            // Shrinks the glyph column to a small box centred in it: 7x7 when open, 5x10 when
            // closed; e.g. a column at x = 27 with height 26 gives an open box at (31, 9) or a
            // closed box at (33, 8).
            rect = open
                ? new Rectangle(rect.Left + rect.Width / 2 - 4, rect.Height / 2 - 4, 7, 7)
                : new Rectangle(rect.Left + rect.Width / 2 - 2, rect.Height / 2 - 5, 5, 10);
            var brush = hover ? Brushes.DarkCyan : Brushes.Gray;

            if (open)
            {
                // Triangle with its right angle at the bottom-right corner of the box; the
                // repeated first point closes the outline.
                var arrowDown = new[]
                {
                    new Point(rect.Right, rect.Top),
                    new Point(rect.Right, rect.Bottom),
                    new Point(rect.Left, rect.Bottom),
                    new Point(rect.Right, rect.Top),
                };
                graphics.FillPolygon(brush, arrowDown);
            }
            else
            {
                // Right-pointing triangle from the top-left corner to the middle of the right edge
                // and down to the bottom-left corner.
                var arrowRight = new[]
                {
                    rect.Location,
                    new Point(rect.Right, rect.Top + rect.Height / 2),
                    new Point(rect.Left, rect.Bottom),
                    rect.Location
                };
                graphics.FillPolygon(brush, arrowRight);
            }
        }

        private void CreateTooltip()
        {
            // Created lazily because both OnLoad and the ToolTipText setter call this method;
            // later calls only update the text.
            if (_tooltip == null)
            {
                // Delays are in milliseconds: appears after 1 s, hides after 5 s, reappears after
                // 0.5 s when moving between controls.
                _tooltip = new ToolTip
                {
                    AutoPopDelay = 5000,
                    InitialDelay = 1000,
                    ReshowDelay = 500,
                    ShowAlways = true // Force the ToolTip text to be displayed whether or not the form is active.
                };
            }

            _tooltip.SetToolTip(this, ToolTipText);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (_item != null && _item.SubAdapter != null)
            {
                // Detaches from the item's sub-adapter so it no longer calls back into this row
                // after disposal.
                _item.SubAdapter.CanExpandChanged -= SubAdapterOnCanExpandChanged;
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel editorPanel;

        /// <summary>
        /// Sets the editor panel's initial position and size; SetLabelWidth repositions it at run
        /// time.
        /// </summary>
        private void InitializeComponent()
        {
            this.editorPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // editorPanel
            // 
            this.editorPanel.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.editorPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.editorPanel.BackColor = System.Drawing.Color.Transparent;
            this.editorPanel.Location = new System.Drawing.Point(211, 0);
            this.editorPanel.MinimumSize = new System.Drawing.Size(100, 22);
            this.editorPanel.Name = "editorPanel";
            this.editorPanel.Size = new System.Drawing.Size(175, 25);
            this.editorPanel.TabIndex = 1;
            // 
            // PropertyGridRowControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.editorPanel);
            this.MinimumSize = new System.Drawing.Size(100, 26);
            this.Name = "PropertyGridRowControl";
            this.Size = new System.Drawing.Size(386, 26);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
