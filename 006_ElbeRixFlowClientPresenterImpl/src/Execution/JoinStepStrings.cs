/*
 * Supplies the join step's labels, reading WaitingForUsers and Refresh from the given Translations
 * on each access.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public class JoinStepStrings : IJoinStepStrings
    {
        private readonly Translations _translations;

        public JoinStepStrings(Translations translations)
        {
            _translations = translations;
        }

        public string WaitingText => _translations.WaitingForUsers;

        public string RefreshText => _translations.Refresh;
    }
}
