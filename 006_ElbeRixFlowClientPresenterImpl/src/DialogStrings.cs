/*
 * Supplies translated texts for the dialog buttons, using the Translations instance given at
 * construction.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public class DialogStrings : IDialogStrings
    {
        private readonly Translations _translations;

        public DialogStrings(Translations translations)
        {
            _translations = translations;
        }

        public String OK => _translations.OK;
        public String Add => _translations.Add;
        public String Details => _translations.Details;
    }
}
