/*
 * Answers button queries for the last user step with fixed values: the button is always the
 * default and always enabled, takes its color from the constructor and its label from the
 * final-button text of the given strings.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    internal class FinalUserStepButtonQuerist : IUserStepButtonQuerist
    {
        private readonly IUserStepStrings _strings;
        private readonly ColorCode _buttonColorCode;

        public FinalUserStepButtonQuerist(IUserStepStrings strings, ColorCode buttonColorCode)
        {
            _strings = strings;
            _buttonColorCode = buttonColorCode;
        }

        public bool IsDefault() { return true; }

        public ColorCode ThemeColorCodeForButton() { return _buttonColorCode; }

        public bool IsEnabled() { return true; }

        public string Text() { return _strings.TextForFinalButton; }
    }
}
