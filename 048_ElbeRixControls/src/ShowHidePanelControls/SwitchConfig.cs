/*
 * Holds the switch button's title, colors and font, and raises a change flag whenever any of them
 * is assigned.
 */
namespace ElbeRix.Controls.ShowHidePanelControls {
public class SwitchConfig {
    /// <summary>
    /// Set by every other setter, even when the new value equals the old one; SwitchButton clears
    /// it after applying the settings on paint, and setting it to true by hand forces a reapply.
    /// </summary>
    public bool IsChanged { get; set; }

    private string title;

    public string Title {
        get => this.title;
        set {
            this.title = value;
            this.IsChanged = true;
        }
    }

    private System.Drawing.Color titleColor;

    public System.Drawing.Color TitleColor {
        get => this.titleColor;
        set {
            this.titleColor = value;
            this.IsChanged = true;
        }
    }

    private System.Drawing.Font font;

    public System.Drawing.Font Font {
        get => this.font;
        set {
            this.font = value;
            this.IsChanged = true;
        }
    }

    private System.Drawing.Color activeBackColor;

    public System.Drawing.Color ActiveBackColor {
        get => this.activeBackColor;
        set {
            this.activeBackColor = value;
            this.IsChanged = true;
        }
    }

    private System.Drawing.Color leaveBackColor;

    public System.Drawing.Color LeaveBackColor {
        get => this.leaveBackColor;
        set {
            this.leaveBackColor = value;
            this.IsChanged = true;
        }
    }
}
}
