namespace Elberix.Flow.Client.Web.Forms;

/// <summary>
/// Debug toggle; ForceOffline is static and read by every OnlineStatusProvider.
/// </summary>
public class OfflineStatusForm : Form
{
    public static bool ForceOffline { get; private set; } = false;
    
    private readonly Button _button;
    public OfflineStatusForm()
    {
        InitializeComponent();
        
            
        _button = new Button
        {
            Location = new Point(0, 0),
            Text = "Change Offline Status",
            Width = 250,
            TabIndex = 0,
        };
        _button.Click += ButtonOnClick;
        
        Controls.Add(_button);

    }

    private void ButtonOnClick(object? sender, EventArgs e)
    {
        // Toggles on each click; the state lasts only for the life of the process.
        ForceOffline = !ForceOffline;
        _button.Text = $"Change Offline Status: " + ForceOffline;
    }

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    ///  Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null)) components.Dispose();

        base.Dispose(disposing);
    }

    /// <summary>
    ///  Required method for Designer support - do not modify
    ///  the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(250, 30);
        Text = "OfflineStatusForm";
    }

    #endregion
}
