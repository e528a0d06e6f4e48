/*
 * Shows an error consequence's message in a dialog, attaching details only when present, with no
 * follow-up command.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Services
{
    public class ErrorMessageConsequenceHandler : IConsequenceHandler<ErrorMessageConsequence>
    {
        public ErrorMessageConsequenceHandler(IDialogViewer dialogViewer)
        {
            DialogViewer = dialogViewer;
        }

        public IDialogViewer DialogViewer { get; }

        public void Handle(ErrorMessageConsequence consequence)
        {
            // Null or empty details become an absent value and not an empty string, so the viewer
            // is told there are no details at all.
            DialogViewer.ShowMessageDialog(
                consequence.Message,
                string.IsNullOrEmpty(consequence.Details) 
                    ? Actually.No<string>()
                    : consequence.Details.ToSome(),
                Actually.No<IStartableCommand>()
            );
        }
    }
}
