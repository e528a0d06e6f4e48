/*
 * Horizontal switch button pinned to the bottom-left of its panel, with text-derived width and
 * fixed height.
 */
namespace ElbeRix.Controls.ShowHidePanelControls {
internal sealed class SwitchButtonBottom : SwitchButton {
    public SwitchButtonBottom(int parentHeight, int height) {
        this.ButtonSize = height;
        // A 100-high panel and 20-high button put the top at 80; the bottom anchor keeps it there
        // on resize.
        this.Location = new System.Drawing.Point(0, parentHeight - this.ButtonSize);

        this.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;

        this.SetSize();
    }

    protected override void SetSize() {
        this.Size = new System.Drawing.Size(this.ButtonSizeFromText, this.ButtonSize);
        this.MinimumSize = new System.Drawing.Size(this.ButtonSizeFromText, this.ButtonSize);
        this.MaximumSize = new System.Drawing.Size(this.ButtonSizeFromText, this.ButtonSize);
    }
}
}
