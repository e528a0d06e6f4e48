/*
 * Supplies translated texts for the camera scanner's flash and cancel buttons.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public class CameraScannerServiceStrings : ICameraScannerServiceStrings
    {
        /// <summary>
        /// Held as a function and called on each property read, so the texts follow the
        /// translations that are current at read time instead of those present at construction.
        /// </summary>
        private readonly Func<Translations> _translations;

        public CameraScannerServiceStrings(Func<Translations> translations)
        {
            _translations = translations;
        }
        
        public string FlashLight => _translations().Flash;
        public string Cancel => _translations().Cancel;
    }
}
