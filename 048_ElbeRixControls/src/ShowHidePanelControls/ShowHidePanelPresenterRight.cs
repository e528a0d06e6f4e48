/*
 * Places the collapsible panel on the right side of a vertical splitter, with main content on the
 * left and a 20-pixel button column at the panel's right edge; divider positions are counted from
 * the right by subtracting from the splitter width.
 */
namespace ElbeRix.Controls.ShowHidePanelControls {
internal class ShowHidePanelPresenterRight : ShowHidePanelPresenter {
    public ShowHidePanelPresenterRight(ShowHidePanel showHideControl) : base(showHideControl) {
        this.ShowHideSplitter.Orientation = System.Windows.Forms.Orientation.Vertical;
        this.SplitterShowHidePanel = this.ShowHideSplitter.Panel2;
        this.SplitterMainPanel = this.ShowHideSplitter.Panel1;
        // The button is placed at the panel's current width minus 20 so it hugs the right edge.
        this.SwitchButton = new SwitchButtonRight(this.SplitterShowHidePanel.Width, 20);
        this.SwitchButton.Click += new System.EventHandler(this.ShowHideButton_Click);
        this.SplitterShowHidePanel.Controls.Add(this.SwitchButton);
    }

    protected override void PutShowHideControl() {
        this.SplitterShowHidePanel.Controls.Add(this.ShowHideControl);
        this.ShowHideControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.ShowHideControl.Location = new System.Drawing.Point(0, 0);
        this.ShowHideControl.Margin = new System.Windows.Forms.Padding(0);
        // Leaves the rightmost 20 pixels to the button column.
        this.ShowHideControl.Size = new System.Drawing.Size(this.SplitterShowHidePanel.Width - 20, this.SplitterShowHidePanel.Height);
    }

    protected override void ShowPanelImpl() {
        // Example: width 600 and a shown size of 200 put the divider at 400; hiding moves it to
        // 580.
        this.ShowHideSplitter.SplitterDistance = this.ShowHideSplitter.Width - this.SplitterShowPanelSize;
    }

    protected override void HidePanelImpl() {
        this.ShowHideSplitter.SplitterDistance = this.ShowHideSplitter.Width - 20;
    }

    protected override int GetSplitterShowPanelSizeFromShowHideControl() {
        if (this.State.Size.Width <= (this.ShowHideSplitter.Width / 2)) {
            return this.State.Size.Width;
        }

        return this.ShowHideSplitter.Width / 2;
    }

    /// <summary>
    /// Inverts ShowPanelImpl, turning a divider at 400 in a 600-wide splitter back into 200.
    /// </summary>
    protected override int GetSplitterShowPanelSizeFromSplitterMoved() => this.ShowHideSplitter.Width - this.ShowHideSplitter.SplitterDistance;
}
}
