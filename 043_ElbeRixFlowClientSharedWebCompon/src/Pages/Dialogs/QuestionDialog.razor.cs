/*
 * A yes/no dialog that runs the caller's action for the chosen button and then closes, with Escape
 * cancelling when Cancelable is set. After the first render it connects itself to the key event
 * service with the value 3. It keeps the returned id so Dispose can disconnect.
 */
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;
public partial class QuestionDialog : ComponentBase, IKeyListener, IDisposable
{
    private Guid? _connectionId;

    [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;
    [Inject] private KeyEventService KeyEventService { get; set; } = null!;

    [Parameter] public string Message { get; set; } = null!;
    [Parameter] public string NegativeText { get; set; } = null!;
    [Parameter] public string PositiveText { get; set; } = null!;
    [Parameter] public Action PositiveAction { get; set; } = null!;
    [Parameter] public Action NegativeAction { get; set; } = null!;
    [Parameter] public bool SetCancelAction { get; set; }
    [Parameter] public bool Cancelable { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Connected once, after the first render. The id stays null if the component is
            // disposed before that.
            _connectionId = KeyEventService.Connect(this, 3);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    private void Negative()
    {
        // The caller's action runs before the dialog closes, and a null action is skipped. This
        // path closes via Cancel, while Positive closes with Ok(true).
        NegativeAction?.Invoke();
        MudDialog.Cancel();
    }

    private void Positive()
    {
        PositiveAction?.Invoke();
        MudDialog.Close(DialogResult.Ok(true));
    }

    public ValueTask<bool> OnKeyDown(KeyboardEventArgs args, int id = -1)
    {
        // Auto-repeat events from a held key are ignored, so holding Escape acts only on the first
        // press.
        if (args.Repeat)
        {
            return new(true);
        }

        if (args.Key == "Escape" && Cancelable)
        {
            Negative();
        }

        // Returns true for every key, handled or not.
        return new(true);
    }

    public void Dispose()
    {
        // A null id means nothing was connected, so there is nothing to disconnect.
        if (_connectionId != null)
        {
            KeyEventService.Disconnect(_connectionId.Value);
        }
    }
}
