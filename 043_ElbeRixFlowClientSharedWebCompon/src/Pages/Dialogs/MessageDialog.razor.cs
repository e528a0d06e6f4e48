/*
 * Shows a message dialog that closes on Escape, or on Enter as seen by the two Enter handlers, and
 * starts an optional continuation command before closing. Key events reach OnKeyDown through
 * KeyEventService once the first render has registered the component, and Dispose removes that
 * registration.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;

public partial class MessageDialog : ComponentBase, IKeyListener, IDisposable
{
    [Inject]
    private IDialogStrings DialogStrings { get; set; } = null!;

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = null!;

    [Inject]
    private KeyEventService KeyEventService { get; set; } = null!;

    [Parameter]
    public string Message { get; set; } = string.Empty;

    [Parameter]
    public IMaybe<string> DetailText { get; set; } = Actually.No<string>();

    [Parameter]
    public IMaybe<IStartableCommand> Continuation { get; set; } = Actually.No<IStartableCommand>();

    private Guid? _connectionId;
    private bool _isEnterPressedDown;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _connectionId = KeyEventService.Connect(this, 3);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    public void HandleEnterKey(KeyboardEventArgs args)
    {
        if (args.Key == "Enter")
        {
            // HandleKey acts on Enter only after this flag has been set here, so an Enter must
            // first pass through HandleEnterKey.
            _isEnterPressedDown = true;
        }
    }

    public void HandleKey(KeyboardEventArgs args)
    {
        // Auto-repeated events are ignored so that a held key is not treated as a new press.
        if (args.Repeat)
        {
            return;
        }

        if (args.Key == "Enter" && _isEnterPressedDown)
        {
            Cancel();
        }
    }

    public ValueTask<bool> OnKeyDown(
        KeyboardEventArgs args,
        int id = -1)
    {
        if (args.Repeat)
        {
            return new ValueTask<bool>(true);
        }

        if (args.Key == "Escape")
        {
            Cancel();
        }

        return new ValueTask<bool>(true);
    }

    /// <summary>
    /// Escape and Enter both end here. The continuation, if any, starts before the dialog closes,
    /// and the result is always Ok(true), so the caller cannot tell which key closed it.
    /// </summary>
    private void Cancel()
    {
        Continuation.IfSome(c => c.Start());
        MudDialog.Close(DialogResult.Ok(true));
    }

    public void Dispose()
    {
        if (_connectionId.HasValue)
        {
            KeyEventService.Disconnect(_connectionId.Value);
        }
    }
}
