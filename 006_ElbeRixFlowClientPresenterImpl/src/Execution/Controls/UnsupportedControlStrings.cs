/*
 * Supplies the unsupported-control label, read from the NotSupportedControl translation of the
 * Translations instance given at construction.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class UnsupportedControlStrings : IUnsupportedControlStrings {
        private readonly Translations _translations;

        public UnsupportedControlStrings(Translations translations) {
            _translations = translations;
        }

        public string UnsupportedControl {
            get { return _translations.NotSupportedControl; }
        }
    }
}
