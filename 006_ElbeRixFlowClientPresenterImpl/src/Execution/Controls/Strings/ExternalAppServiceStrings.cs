/*
 * Provides the error texts shown when an external app cannot be launched. It holds a Func instead
 * of a Translations object and calls it on every property read, so each read uses whatever
 * translations the Func returns at that moment.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings
{
    public class ExternalAppServiceStrings : IExternalAppServiceStrings
    {
        private readonly Func<Translations> _translations;

        public ExternalAppServiceStrings(Func<Translations> translations){
            _translations = translations;
        }
        public string Error => _translations().Error;

        public string InvalidUri => _translations().InvalidUri;

        public string MissingConfiguration => _translations().MissingConfiguration;

        public string RequestedAppNotInstalledError => _translations().RequestedAppNotInstalledError;
    }
}
