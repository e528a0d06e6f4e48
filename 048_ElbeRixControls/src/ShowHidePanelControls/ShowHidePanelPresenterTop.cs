/*
 * Places the collapsible panel on the top side of a horizontal splitter, with main content below
 * and a 20-pixel button row at the panel's top; since the panel starts at y 0, divider positions
 * equal the shown height.
 */
namespace ElbeRix.Controls.ShowHidePanelControls {
internal class ShowHidePanelPresenterTop : ShowHidePanelPresenter {
    public ShowHidePanelPresenterTop(ShowHidePanel showHideControl) : base(showHideControl) {
        this.ShowHideSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
        this.SplitterShowHidePanel = this.ShowHideSplitter.Panel1;
        this.SplitterMainPanel = this.ShowHideSplitter.Panel2;
        this.SwitchButton = new SwitchButtonTop(20);
        this.SplitterShowHidePanel.Controls.Add(this.SwitchButton);
        this.SwitchButton.Click += new System.EventHandler(this.ShowHideButton_Click);
    }

    protected override void PutShowHideControl() {
        this.SplitterShowHidePanel.Controls.Add(this.ShowHideControl);
        this.ShowHideControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        // Starts below the 20-pixel button row and is 20 shorter, so the two never overlap.
        this.ShowHideControl.Location = new System.Drawing.Point(0, 20);
        this.ShowHideControl.Margin = new System.Windows.Forms.Padding(0);
        this.ShowHideControl.Size = new System.Drawing.Size(this.SplitterShowHidePanel.Width, this.SplitterShowHidePanel.Height - 20);
    }

    protected override void ShowPanelImpl() {
        this.ShowHideSplitter.SplitterDistance = this.SplitterShowPanelSize;
    }

    protected override void HidePanelImpl() {
        // Collapsing leaves only the button row visible.
        this.ShowHideSplitter.SplitterDistance = 20;
    }

    protected override int GetSplitterShowPanelSizeFromShowHideControl() {
        // Caps the height at half the splitter: height 400 turns a saved 300 into 200 but keeps
        // 150.
        if (this.State.Size.Height <= (this.ShowHideSplitter.Height / 2)) {
            return this.State.Size.Height;
        }

        return this.ShowHideSplitter.Height / 2;
    }

    /// <summary>
    /// The divider position is read back as the shown height.
    /// </summary>
    protected override int GetSplitterShowPanelSizeFromSplitterMoved() => this.ShowHideSplitter.SplitterDistance;
}
}
