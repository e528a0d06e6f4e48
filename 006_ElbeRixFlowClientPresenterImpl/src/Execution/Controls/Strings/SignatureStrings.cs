/*
 * Supplies the signature control's labels and its clear-signature confirmation texts, reading each
 * from one Translations instance kept since construction.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings
{
    public class SignatureStrings : ISignatureStrings
    {
        private readonly Translations _translations;

        public SignatureStrings(Translations translations)
        {
            _translations = translations;
        }

        public string Clear => _translations.Clear;
        /// <summary>
        /// Title and Message read ClearSignatureTitle and ClearSignatureQuestion rather than keys
        /// of their own names.
        /// </summary>
        public string Title => _translations.ClearSignatureTitle;
        public string Message => _translations.ClearSignatureQuestion;
        public string Yes => _translations.Yes;
        public string No => _translations.No;
        public string Done => _translations.Done;
        public string Cancel => _translations.Cancel;
    }
}
