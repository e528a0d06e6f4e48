/*
 * Supplies the diagnostic state's prompt and confirmation texts by reading the matching entries of
 * the Translations object given at construction, on each access.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

public class DiagnosticStateStrings : IDiagnosticStateStrings
{
    public DiagnosticStateStrings(Translations translations)
    {
        _translations = translations;
    }

    public string GoBackQuestionText => _translations.GoBackQuestionText;

    /// <summary>
    /// The translation entries are named Yes and No, without the Text suffix used by these
    /// properties.
    /// </summary>
    public string YesText => _translations.Yes;

    public string NoText => _translations.No;

    /// <summary>
    /// Separate texts exist for one completed step and for several, and the caller picks between
    /// them.
    /// </summary>
    public string SingleStepHasAlreadyBeenCompletedText => _translations.SingleStepHasAlreadyBeenCompletedText;
    public string MultipleStepHasAlreadyBeenCompletedText => _translations.MultipleStepHasAlreadyBeenCompletedText;
    private readonly Translations _translations;
}
