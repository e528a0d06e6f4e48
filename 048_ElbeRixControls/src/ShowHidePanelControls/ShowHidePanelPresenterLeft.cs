/*
 * Places the collapsible panel on the left side of a vertical splitter, with main content on the
 * right; the switch button is a 20-pixel column at the panel's left edge, and since the panel
 * starts at x 0, divider positions equal the shown width directly.
 */
namespace ElbeRix.Controls.ShowHidePanelControls {
internal class ShowHidePanelPresenterLeft : ShowHidePanelPresenter {
    public ShowHidePanelPresenterLeft(ShowHidePanel showHideControl) : base(showHideControl) {
        this.ShowHideSplitter.Orientation = System.Windows.Forms.Orientation.Vertical;
        this.SplitterShowHidePanel = this.ShowHideSplitter.Panel1;
        this.SplitterMainPanel = this.ShowHideSplitter.Panel2;
        this.SwitchButton = new SwitchButtonLeft(20);
        this.SwitchButton.Click += new System.EventHandler(this.ShowHideButton_Click);
        this.SplitterShowHidePanel.Controls.Add(this.SwitchButton);
    }

    protected override void PutShowHideControl() {
        this.SplitterShowHidePanel.Controls.Add(this.ShowHideControl);
        this.ShowHideControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        // Starts right of the 20-pixel button column and is 20 narrower, so the two never overlap.
        this.ShowHideControl.Location = new System.Drawing.Point(20, 0);
        this.ShowHideControl.Margin = new System.Windows.Forms.Padding(0);
        this.ShowHideControl.Size = new System.Drawing.Size(this.SplitterShowHidePanel.Width - 20, this.SplitterShowHidePanel.Height);
    }

    protected override void ShowPanelImpl() {
        this.ShowHideSplitter.SplitterDistance = this.SplitterShowPanelSize;
    }

    protected override void HidePanelImpl() {
        // Collapsing leaves just the button column visible.
        this.ShowHideSplitter.SplitterDistance = 20;
    }

    protected override int GetSplitterShowPanelSizeFromShowHideControl() {
        // Caps the width at half the splitter: width 600 turns a saved 400 into 300 but keeps 250.
        if (this.State.Size.Width <= (this.ShowHideSplitter.Width / 2)) {
            return this.State.Size.Width;
        }

        return this.ShowHideSplitter.Width / 2;
    }

    /// <summary>
    /// The divider position is read back as the shown width itself.
    /// </summary>
    protected override int GetSplitterShowPanelSizeFromSplitterMoved() => this.ShowHideSplitter.SplitterDistance;
}
}
