/*
 * Supplies the diagnostic panel's labels by forwarding each property to the same-named entry of
 * the Translations object given at construction. Nothing is copied up front: every getter reads
 * Translations when it is accessed.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic
{
    public class DiagnosticPanelStrings : IDiagnosticPanelStrings
    {
        /// <summary>
        /// Only the reference is kept and it is not checked, so a null argument shows up as a
        /// NullReferenceException on the first property read rather than here.
        /// </summary>
        public DiagnosticPanelStrings(Translations translations)
        {
            _translations = translations;
        }

        public string ShowMore => _translations.ShowMore;
        public string ShowLess => _translations.ShowLess;
        public string Variables => _translations.Variables;
        public string Name => _translations.Name;
        public string Value => _translations.Value;
        public string Type => _translations.Type;
        public string Search => _translations.Search;
        public string NoVariablesFoundInApplication => _translations.NoVariablesFoundInApplication;
        public string NoVariablesFoundSearchCriteria => _translations.NoVariablesFoundSearchCriteria;
        public string SuccessfullyCopiedToClipboard => _translations.SuccessfullyCopiedToClipboard;
        public string Continue => _translations.Continue;
        public string GoToNextStep => _translations.GoToNextStep;
        /// <summary>
        /// These labels share their names with the DiagnosticVariableType values that
        /// DiagnosticVariableVisitor assigns, except Null and Function, which have no label in this
        /// class.
        /// </summary>
        public string Text => _translations.Text;
        public string Binary => _translations.Binary;
        public string Boolean => _translations.Boolean;
        public string Sequence => _translations.Sequence;
        public string Date => _translations.Date;
        public string Record => _translations.Record;
        public string Number => _translations.Number;
        public string EndStepText => _translations.EndStepText;

        private readonly Translations _translations;
    }
}
