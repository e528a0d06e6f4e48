/*
 * Exposes the NoTransactions text, read afresh from the injected Translations on each access, as
 * the only ITransactionStrings label.
 */
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home.Offline
{
    public class TransactionStrings : ITransactionStrings
    {
        private readonly Translations _translations;


        public TransactionStrings(Translations translations)
        {
            _translations = translations;
        }


        public string NoTransactions => _translations.NoTransactions;
    }
}
