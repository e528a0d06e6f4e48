/*
 * Declares environment settings storage: languages keyed by code, themes keyed by Guid, and logos
 * saved both as content and as a database entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    public interface IEnvironmentConfigurationSource
    {
        IEnumerable<SharedLanguage> GetLanguages();

        void SaveLanguage(SharedLanguage language);

        void RemoveLanguage(string code);

        /// <summary>
        /// Logo saves are asynchronous and return a nullable bool, while DeleteLogo returns one
        /// synchronously.
        /// </summary>
        ValueTask<bool?> SaveLogo(SharedLogo sharedLogo);

        ValueTask<bool?> SaveLogoDbEntry(SharedLogo sharedLogo);

        IEnumerable<SharedLogo> GetLogos();

        /// <summary>
        /// Logo content is read back as a Stream by file name.
        /// </summary>
        Stream ReadLogoContent(string fileName);

        bool? DeleteLogo(System.Guid identifier);

        SharedTheme GetThemeOrNull(System.Guid identifier);

        IEnumerable<SharedTheme> GetThemes();

        void SaveTheme(SharedTheme sharedTheme);

        void DeleteTheme(System.Guid identifier);

        void UpdateThemes(IEnumerable<SharedTheme> sharedThemes);
    }
}
