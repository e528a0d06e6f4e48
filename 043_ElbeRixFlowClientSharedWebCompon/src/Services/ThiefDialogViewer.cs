/*
 * Shows the ThiefDialog as a full-width, extra-large MudBlazor dialog whenever IThiefViewer asks
 * for it.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

using Pages.Dialogs;
using Presenter.Shared;

public class ThiefDialogViewer : IThiefViewer
{
    private readonly MudBlazor.IDialogService _dialogService;
    private readonly IThiefState _thiefState;

    public ThiefDialogViewer(MudBlazor.IDialogService dialogService, IThiefState thiefState)
    {
        _dialogService = dialogService;
        _thiefState = thiefState;
    }

    public void ShowThief()
    {
        // The shared thief state keeps a second dialog from opening while one is already showing.
        if (_thiefState.IsShowing) return;

        // The returned dialog reference is discarded. BackdropClick false means a click outside
        // the dialog does not close it.
        _ = _dialogService.Show<ThiefDialog>(string.Empty, new MudBlazor.DialogOptions()
        {
            MaxWidth = MudBlazor.MaxWidth.ExtraLarge,
            FullWidth = true,
            BackdropClick = false
        });
    }
}
