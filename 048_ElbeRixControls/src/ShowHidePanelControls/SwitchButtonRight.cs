/*
 * Vertical switch button for the right edge, with fixed width and a text-derived height.
 */
namespace ElbeRix.Controls.ShowHidePanelControls {
internal sealed class SwitchButtonRight : SwitchButton {
    public SwitchButtonRight(int parentWidth, int width) {
        this.ButtonSize = width;
        this.IsVerticlal = true;
        // A 200-wide panel and 20-wide button put it at x 180; the right anchor keeps it on that
        // edge.
        this.Location = new System.Drawing.Point(parentWidth - width, 0);
        this.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
    }

    protected override void SetSize() {
        this.Size = new System.Drawing.Size(this.ButtonSize, this.ButtonSizeFromText);
        this.MinimumSize = new System.Drawing.Size(this.ButtonSize, this.ButtonSizeFromText);
        this.MaximumSize = new System.Drawing.Size(this.ButtonSize, this.ButtonSizeFromText);
    }
}
}
