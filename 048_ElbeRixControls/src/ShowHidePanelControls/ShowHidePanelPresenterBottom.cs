/*
 * Places the collapsible panel on the bottom side of a horizontal splitter, with main content
 * above and a 20-pixel switch strip that stays visible when collapsed; all divider positions are
 * counted up from the bottom edge.
 */
namespace ElbeRix.Controls.ShowHidePanelControls {
internal class ShowHidePanelPresenterBottom : ShowHidePanelPresenter {
    public ShowHidePanelPresenterBottom(ShowHidePanel showHideControl) : base(showHideControl) {
        this.ShowHideSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
        this.SplitterMainPanel = this.ShowHideSplitter.Panel1;
        this.SplitterShowHidePanel = this.ShowHideSplitter.Panel2;
        // 20 is the strip thickness that HidePanelImpl also leaves open.
        this.SwitchButton = new SwitchButtonBottom(this.SplitterShowHidePanel.Height, 20);
        this.SwitchButton.Click += new System.EventHandler(this.ShowHideButton_Click);
        this.SplitterShowHidePanel.Controls.Add(this.SwitchButton);
    }

    protected override void PutShowHideControl() {
        this.SplitterShowHidePanel.Controls.Add(this.ShowHideControl);
        this.ShowHideControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.ShowHideControl.Location = new System.Drawing.Point(0, 0);
        this.ShowHideControl.Margin = new System.Windows.Forms.Padding(0);
        this.ShowHideControl.Size = new System.Drawing.Size(this.SplitterShowHidePanel.Width, this.SplitterShowHidePanel.Height - 20);
    }

    protected override void ShowPanelImpl() {
        // Example: splitter height 400 and a shown size of 150 put the divider at 250.
        this.ShowHideSplitter.SplitterDistance = this.ShowHideSplitter.Height - this.SplitterShowPanelSize;
    }

    protected override void HidePanelImpl() {
        this.ShowHideSplitter.SplitterDistance = this.ShowHideSplitter.Height - 20;
    }

    protected override int GetSplitterShowPanelSizeFromShowHideControl() {
        // Caps the size at half the splitter: height 400 turns a saved 300 into 200 but keeps 120.
        if (this.State.Size.Height <= (this.ShowHideSplitter.Height / 2)) {
            return this.State.Size.Height;
        }

        return this.ShowHideSplitter.Height / 2;
    }

    /// <summary>
    /// Inverts ShowPanelImpl: a divider at 250 in a 400-high splitter gives 150.
    /// </summary>
    protected override int GetSplitterShowPanelSizeFromSplitterMoved() => this.ShowHideSplitter.Height - this.ShowHideSplitter.SplitterDistance;
}
}
