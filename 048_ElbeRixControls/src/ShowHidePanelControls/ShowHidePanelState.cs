/*
 * Records a control's parent, position, size, docking and anchoring and detaches it from that
 * parent, then reattaches it with the same layout; only Size is readable from outside.
 */
namespace ElbeRix.Controls.ShowHidePanelControls {
internal class ShowHidePanelState {
    private System.Windows.Forms.Control Parent { get; set; }
    private System.Drawing.Point Location { get; set; }
    public System.Drawing.Size Size { get; private set; }
    private System.Windows.Forms.DockStyle Dock { get; set; }
    private System.Windows.Forms.AnchorStyles Anchor { get; set; }

    public void SaveState(ShowHidePanel control) {
        this.Parent = control.Parent;
        this.Location = control.Location;
        this.Size = control.Size;
        this.Dock = control.Dock;
        this.Anchor = control.Anchor;
        // The control must have a parent when saved; removal happens only after all values are
        // read.
        this.Parent.Controls.Remove(control);
    }

    public void LoadState(ShowHidePanel control) {
        control.Parent = this.Parent;
        control.Location = this.Location;
        control.Size = this.Size;
        control.Dock = this.Dock;
        control.Anchor = this.Anchor;
    }
}
}
