/*
 * Vertical switch button pinned to the top-left, with fixed width and a text-derived height drawn
 * in vertical text.
 */
namespace ElbeRix.Controls.ShowHidePanelControls {
internal sealed class SwitchButtonLeft : SwitchButton {
    public SwitchButtonLeft(int width) {
        this.ButtonSize = width;
        this.IsVerticlal = true;
        this.Location = new System.Drawing.Point(0, 0);

        this.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
    }

    protected override void SetSize() {
        // Minimum and maximum equal Size, so layout cannot stretch the button.
        this.Size = new System.Drawing.Size(this.ButtonSize, this.ButtonSizeFromText);
        this.MinimumSize = new System.Drawing.Size(this.ButtonSize, this.ButtonSizeFromText);
        this.MaximumSize = new System.Drawing.Size(this.ButtonSize, this.ButtonSizeFromText);
    }
}
}
