/*
 * Horizontal switch button pinned to the top-left of its panel, with text-derived width and fixed
 * height.
 */
namespace ElbeRix.Controls.ShowHidePanelControls {
internal sealed class SwitchButtonTop : SwitchButton {
    public SwitchButtonTop(int height) {
        this.ButtonSize = height;
        this.Location = new System.Drawing.Point(0, 0);

        this.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
    }

    protected override void SetSize() {
        // Locking minimum and maximum to the same size keeps the button from being resized by
        // layout.
        this.Size = new System.Drawing.Size(this.ButtonSizeFromText, this.ButtonSize);
        this.MinimumSize = new System.Drawing.Size(this.ButtonSizeFromText, this.ButtonSize);
        this.MaximumSize = new System.Drawing.Size(this.ButtonSizeFromText, this.ButtonSize);
    }
}
}
