/*
 * Supplies the execution screen's labels. Each property reads the injected Translations object on
 * every access rather than copying values at construction. ExpandUserStep and CollapseUserStep
 * read the ...Text members, and the Translations object itself is also exposed.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public class ExecutionStrings : IExecutionStrings
    {
        public ExecutionStrings(Translations translations)
        {
            Translations = translations;
        }

        public Translations Translations { get; }

        public string Quit => Translations.Quit;

        public string Cancel => Translations.Cancel;

        public string Pause => Translations.Pause;

        public string Back => Translations.Back;

        public string Reload => Translations.Reload;

        public string ExpandUserStep => Translations.ExpandUserStepText;

        public string CollapseUserStep => Translations.CollapseUserStepText;

        public string Undo => Translations.Undo;

        public string QuitWorkflow => Translations.QuitWorkflow;
    }
}
