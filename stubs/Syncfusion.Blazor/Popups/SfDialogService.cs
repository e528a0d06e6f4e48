// Stand-in for Syncfusion Blazor's dialog service (see SyncfusionBlazor.cs): ConfirmAsync asks a
// question and waits for the answer; an SfDialogProvider placed in the layout shows the question.
namespace Syncfusion.Blazor.Popups;

/// <summary>
/// Only one confirmation is pending at a time: a new call replaces Pending, and each call's finally
/// clears Pending only while it still holds that call's own request.
/// </summary>
public class SfDialogService
{
    internal event Action Changed;

    internal ConfirmRequest Pending { get; private set; }

    public async Task<bool> ConfirmAsync(string content, string title = null, DialogOptions options = null)
    {
        var request = new ConfirmRequest(content, title, options ?? new DialogOptions());
        Pending = request;
        Changed?.Invoke();
        try
        {
            return await request.Answer.Task;
        }
        finally
        {
            if (Pending == request)
            {
                Pending = null;
            }
            Changed?.Invoke();
        }
    }

    internal sealed class ConfirmRequest(string content, string title, DialogOptions options)
    {
        public string Content { get; } = content;
        public string Title { get; } = title;
        public DialogOptions Options { get; } = options;
        public TaskCompletionSource<bool> Answer { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }
}

public class DialogOptions
{
    public bool ShowCloseIcon { get; set; }

    public bool CloseOnEscape { get; set; } = true;

    public DialogButtonOptions PrimaryButtonOptions { get; set; }

    public DialogButtonOptions CancelButtonOptions { get; set; }
}

public class DialogButtonOptions
{
    public string Content { get; set; }
}
