/*
 * Implements IDialogViewer by turning each request into a MudBlazor dialog shown through the
 * injected IDialogService. Arguments reach the dialog components as named DialogParameters, so
 * each string key must match a parameter name on MessageDialog or QuestionDialog. Both methods
 * return as soon as Show is called, and the actions passed in run later from inside the dialog.
 */
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents;
public class DialogViewer : IDialogViewer
{
    private readonly IDialogService _dialogService;

    public DialogViewer(IDialogService dialogService)
    {
        _dialogService = dialogService;
    }

    public void ShowMessageDialog(string message, IMaybe<string> detailText, IMaybe<IStartableCommand>? continuation)
    {
        // A null continuation is swapped for the value from Actually.No<IStartableCommand>()
        // before it is handed to the dialog.
        var parameters = new DialogParameters
        {
            {"Message", message},
            {"DetailText", detailText},
            {"Continuation", continuation ?? Actually.No<IStartableCommand>()}
        };

        // With the header hidden, the empty title passed to Show is not displayed.
        var options = new DialogOptions
        {
            NoHeader = true,
        };

        _dialogService.Show<MessageDialog>(string.Empty, parameters, options);
    }

    public void ShowQuestionDialog(string title, string message, bool cancelable, string positiveText, string negativeText, Action onPositiveAction, Action onNegativeAction, bool setCancelAction = true)
    {
        var parameters = new DialogParameters
        {
            {"Message", message},
            {"PositiveText", positiveText},
            {"NegativeText", negativeText},
            {"PositiveAction", onPositiveAction },
            {"NegativeAction", onNegativeAction },
            {"SetCancelAction", setCancelAction },
            {"Cancelable", cancelable },
        };

        // BackdropClick follows cancelable, so clicking outside closes the dialog only when it is
        // cancelable.
        var options = new DialogOptions
        {
            BackdropClick = cancelable
        };

        _dialogService.Show<QuestionDialog>(title, parameters, options);
    }
}
