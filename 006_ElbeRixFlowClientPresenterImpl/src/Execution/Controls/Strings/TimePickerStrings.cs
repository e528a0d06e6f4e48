/*
 * Supplies the time picker's button and hint texts by forwarding each ITimePickerStrings property
 * to the same-named Translations member, read again on every access.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings
{
    public class TimePickerStrings : ITimePickerStrings
    {
        private readonly Translations _translations;

        /// <summary>
        /// Stored without a null check; a null here fails only when a property is read.
        /// </summary>
        public TimePickerStrings(Translations translations)
        {
            _translations = translations;
        }

        public string Clear => _translations.Clear;

        public string Cancel => _translations.Cancel;

        public string OK => _translations.OK;

        public string SelectionHint => _translations.SelectionHint;
    }
}
