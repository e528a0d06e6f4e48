// Stand-in for Syncfusion Blazor's toast message (see SyncfusionBlazor.cs): what SfToast.ShowAsync
// shows, where, and for how many milliseconds.
namespace Syncfusion.Blazor.Notifications;

public class ToastModel
{
    public string Title { get; set; }

    public string Content { get; set; }

    public ToastPosition Position { get; set; }

    public int Timeout { get; set; } = 5000;
}

/// <summary>X is Left, Center or Right; Y is Top or Bottom. Also a child component of SfToast.</summary>
public class ToastPosition : Microsoft.AspNetCore.Components.ComponentBase
{
    [Microsoft.AspNetCore.Components.Parameter] public string X { get; set; }

    [Microsoft.AspNetCore.Components.Parameter] public string Y { get; set; }
}

/// <summary>What an SfMessage tells.</summary>
public enum MessageSeverity
{
    Normal,
    Success,
    Info,
    Warning,
    Error
}

/// <summary>How an SfMessage is drawn.</summary>
public enum MessageVariant
{
    Text,
    Outlined,
    Filled
}
