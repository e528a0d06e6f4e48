/*
 * Seven texts for the signature control: clear, title, message, yes, no, cancel and done.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature
{
    public interface ISignatureStrings
    {
        string Clear { get; }
        string Title { get; }
        string Message { get; }
        string Yes { get; }
        string No { get; }
        string Cancel { get; }
        string Done { get; }
    }

}
