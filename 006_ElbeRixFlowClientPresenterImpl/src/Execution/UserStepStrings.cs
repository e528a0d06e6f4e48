/*
 * Supplies the step view's fixed button and prompt texts from the injected translations, in some
 * cases mapping a property to a differently named translation entry.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public class UserStepStrings : IUserStepStrings
    {
        private readonly Translations _translations;
        public UserStepStrings(Translations translations)
        {
            _translations = translations;
        }
        /// <summary>
        /// Getters read Translations on every access rather than copying the values at
        /// construction.
        /// </summary>
        public string DefaultTextForNextButton => _translations.Next;
        public string TextForFinalButton => _translations.ExitWorkflow;
        public string RemoveSubTaskItem => _translations.RemoveSubtaskItem;
        public string Remove => _translations.Remove;
        public string Yes => _translations.Yes;
        public string No => _translations.No;
        public string NoData => _translations.NoDataToShow;
    }
}
