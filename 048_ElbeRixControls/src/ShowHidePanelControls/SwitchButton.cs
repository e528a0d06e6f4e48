/*
 * Base for the edge-specific switch buttons: a flat, borderless button whose length along its edge
 * follows the measured width of its title, while each subclass sets its thickness and orientation.
 * Settings arrive through a SwitchConfig object and are applied lazily on the next paint. Setting
 * the title or font remeasures the text, which updates the text-derived length and calls the
 * subclass's SetSize. Hover and leave events swap the back color between the configured active and
 * leave colors.
 */
namespace ElbeRix.Controls.ShowHidePanelControls {
internal abstract class SwitchButton : System.Windows.Forms.Button {
    private int buttonSize;
    private int buttonSizeFromText;
    private System.Drawing.SizeF textSize;
    protected bool IsVerticlal;

    protected abstract void SetSize();

    private System.Drawing.Color MouseHoverColor { get; set; }
    private System.Drawing.Color MouseLeaveColor { get; set; }

    private string Title {
        set {
            this.Text = value;
            using (var graph = this.CreateGraphics()) {
                this.TextSize = graph.MeasureString(this.Text, this.Font);
            }
        }
    }

    private System.Drawing.Font ButtonFont {
        set {
            this.Font = value;
            using (var graph = this.CreateGraphics()) {
                this.TextSize = graph.MeasureString(this.Text, this.Font);
            }
        }
    }

    private System.Drawing.SizeF TextSize {
        get => this.textSize;
        set {
            this.textSize = value;
            // Adds 2 pixels to the truncated width: a measured 37.6 gives 39.
            this.ButtonSizeFromText = (int)this.textSize.Width + 2;
        }
    }

    protected int ButtonSize {
        get => this.buttonSize;
        set {
            this.buttonSize = value;
            this.SetSize();
        }
    }

    protected int ButtonSizeFromText {
        get => this.buttonSizeFromText;
        set {
            this.buttonSizeFromText = value;
            this.SetSize();
        }
    }

    protected SwitchButton() => this.Init();

    public SwitchConfig Config { get; set; }

    private void Init() {
        this.Margin = new System.Windows.Forms.Padding(0);
        // Assigned to the field, so SetSize is not called while only the base part is built; 40 is
        // the length until a title is measured.
        this.buttonSizeFromText = 40;

        // Assigning through the setters marks the config as changed, so the first paint applies
        // these defaults.
        this.Config = new SwitchConfig
        {
            ActiveBackColor = System.Drawing.Color.DodgerBlue,
            LeaveBackColor = System.Drawing.Color.Gray,
            Font = new System.Drawing.Font(this.Font.Name, 9F),
            TitleColor = System.Drawing.Color.White
        };

        this.BackColor = this.Config.LeaveBackColor;
        this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.FlatAppearance.BorderSize = 0;

        this.MouseHover += new System.EventHandler(ShowHideButton_MouseHover);
        this.MouseLeave += new System.EventHandler(ShowHideButton_MouseLeave);
    }

    private void ShowHideButton_MouseLeave(object sender, System.EventArgs e) => this.BackColor = this.MouseLeaveColor;

    private void ShowHideButton_MouseHover(object sender, System.EventArgs e) => this.BackColor = this.MouseHoverColor;

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs pevent) {
        this.LoadConfig();
        base.OnPaint(pevent);
        var brush = new System.Drawing.SolidBrush(this.ForeColor);

        float left;
        float top;

        var stringFormat = new System.Drawing.StringFormat();

        if (this.IsVerticlal) {
            // Vertical text runs along the height, so measured width and height swap roles: a
            // 20-wide button with text 15 high gets left 2.5.
            left = (this.Width - this.TextSize.Height) / 2;
            top = (this.Height - this.TextSize.Width) / 2;
            stringFormat.FormatFlags = System.Drawing.StringFormatFlags.DirectionVertical;
        }
        else {
            left = (this.Width - this.TextSize.Width) / 2;
            top = (this.Height - this.TextSize.Height) / 2;
        }

        pevent.Graphics.Clear(this.BackColor);
        pevent.Graphics.DrawString(this.Text, this.Font, brush, left, top, stringFormat);


        brush.Dispose();
    }

    private void LoadConfig() {
        // Skips reapplying, and so remeasuring, when nothing changed since the last paint.
        if (!this.Config.IsChanged) {
            return;
        }

        this.Title = this.Config.Title;
        this.ButtonFont = this.Config.Font;
        this.MouseLeaveColor = this.Config.LeaveBackColor;
        this.MouseHoverColor = this.Config.ActiveBackColor;
        this.ForeColor = this.Config.TitleColor;

        // Cleared last, so any later setter call marks it again.
        this.Config.IsChanged = false;
    }
}
}
