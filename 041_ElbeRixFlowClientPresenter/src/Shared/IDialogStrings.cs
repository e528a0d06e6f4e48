/*
 * Button texts OK, Add and Details for dialogs.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IDialogStrings
    {
        string OK { get; }
        string Add { get; }
        string Details { get; }
    }
}
