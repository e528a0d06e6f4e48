/*
 * Supplies error texts for file previews, calling the translations Func on each read. Names differ
 * from their keys: MissingActivityError reads NoApplicationsInstalledToOpenThisFileType and
 * MissingPermission reads ExternalPermissionMissing.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings
{
    public class FilePreviewStrings : IFilePreviewStrings
    {
        private readonly Func<Translations> _translations;

        public FilePreviewStrings(Func<Translations> translations) {
            _translations = translations;
        }

        public string MissingActivityError => _translations().NoApplicationsInstalledToOpenThisFileType;
        public string MissingPermission => _translations().ExternalPermissionMissing;

        public string ErrorReadingFile => _translations().ErrorReadingFile;
    }
}
