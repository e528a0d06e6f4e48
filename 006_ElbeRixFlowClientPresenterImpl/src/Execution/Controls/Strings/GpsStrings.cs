/*
 * Supplies the GPS control's status texts, errors and enable-GPS dialog, calling the translations
 * Func afresh on every property read.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings
{
    public class GpsStrings : IGpsStrings
    {
        private readonly Func<Translations> _translations;

        public GpsStrings(Func<Translations> translations) {
            _translations = translations;
        }

        public string AcquireText => _translations().AcquiringPosition;

        public string Position => _translations().Position;

        /// <summary>
        /// The missing-permission and missing-position errors read GpsPermissionMissing and
        /// GpsPositionMissing.
        /// </summary>
        public string NoPermissionText => _translations().GpsPermissionMissing;

        public string NoLocationErrorText => _translations().GpsPositionMissing;

        public string EnableGpsTitle => _translations().EnableGpsTitle;

        /// <summary>
        /// The dialog message comes from EnableGpsQuestion, while its title keeps the
        /// EnableGpsTitle key.
        /// </summary>
        public string EnableGpsMessage => _translations().EnableGpsQuestion;

        public string Yes => _translations().Yes;
        public string No => _translations().No;
    }
}
