/*
 * Keeps branding and localisation settings: custom logos, themes and languages. Their rows live in
 * three tables declared by DeclareTables and reached through typed From/On helper pairs over one
 * ICrudStore. Logo image bytes are kept apart in a LogoVault, under the logo's FileServerName.
 * Saving a logo writes the vault file before the row. Reading logo content first finds the row by
 * that name, then opens the vault entry. Only theme conversions need the serializer, for their
 * color list.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.EnvironmentConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Vault;

    using Communication.DC.Administration;
    using Communication.DC.Administration.Branding;

    using Sources;
    using Util;

    public class CrudEnvironmentConfigurationSource : IEnvironmentConfigurationSource, ITableDeclarant
    {
        public CrudEnvironmentConfigurationSource(ICrudStore store, ICrudStoreSerializer serializer, LogoVault vault)
        {
            Store = store;
            Serializer = serializer;
            Vault = vault;
        }

        public IEnumerable<TableDeclaration> DeclareTables()
        {
            yield return this.Declare<CustomLogoRecord>();
            yield return this.Declare<CustomThemeRecord>();
            yield return this.Declare<LanguagesRecord>();
        }

        public ICrudStore Store { get; }
        public ICrudStore Archive { get; }

        public IEnumerable<TableDeclaration> DeclareArchives()
        {
            return new List<TableDeclaration>();
        }

        private ICrudStoreSerializer Serializer { get; }

        public LogoVault Vault { get; }

        /// <summary>
        /// Deletes only the table row matching the identifier, and returns true whether or not a
        /// row matched. The vault file is not touched here.
        /// </summary>
        public bool? DeleteLogo(Guid identifier)
        {
            OnLogo(logo => logo.When(l => l.Identifier).IsEqualTo(identifier).Delete());

            return true;
        }

        public void DeleteTheme(Guid identifier)
        {
            OnTheme(theme => theme.When(t => t.Identifier).IsEqualTo(identifier).Delete());
        }

        public IEnumerable<SharedLanguage> GetLanguages()
        {
            return FromLanguage(langs => langs.ConvertAll(lang => lang.ToDomain()));
        }

        public IEnumerable<SharedLogo> GetLogos()
        {
            return FromLogo(logos => logos.ConvertAll(logo => logo.ToDomain()));
        }

        public SharedTheme GetThemeOrNull(Guid identifier)
        {
            return FromTheme(themes => themes.When(t => t.Identifier).IsEqualTo(identifier)
                .ConvertSingle(theme => theme.ToDomain(Serializer)));
        }

        public IEnumerable<SharedTheme> GetThemes()
        {
            return FromTheme(themes => themes.ConvertAll(t => t.ToDomain(Serializer)));
        }

        /// <summary>
        /// The lookup by FileServerName decides whether the vault is read at all. If no row
        /// matches, the Maybe chain skips Vault.Read and null is returned instead of a stream.
        /// </summary>
        public Stream ReadLogoContent(string fileName)
        {
            return FromLogo(logos =>
            {
                Maybe<CustomLogoRecord> customLogoRecord = logos.When(l => l.FileServerName).IsEqualTo(fileName).QuerySingle();
                Maybe<string> serverFileName = customLogoRecord.Select(logo => logo.FileServerName);
                Maybe<Stream> file = serverFileName.Select<Stream>(Vault.Read);
                return file.Otherwise(() => null);
            });
        }

        public void RemoveLanguage(string code)
        {
            OnLanguage(langs => langs.When(l => l.Code).IsEqualTo(code).Delete());
        }

        public void SaveLanguage(SharedLanguage language)
        {
            // Uses Insert, whereas logos and themes use InsertOrReplace.
            OnLanguage(langs => langs.Insert(LanguagesRecord.FromDomain(language)));
        }

        /// <summary>
        /// Delegates to SaveLogoDbEntry, which does both the vault write and the row write.
        /// </summary>
        public ValueTask<bool?> SaveLogo(SharedLogo sharedLogo)
            => SaveLogoDbEntry(sharedLogo);

        /// <summary>
        /// When Data is null, only the row is written, so the logo's metadata can change without
        /// rewriting the image. Otherwise all of Data is written to the vault under FileServerName,
        /// and the write is awaited before the row is saved. If the vault write throws, no row is
        /// stored.
        /// </summary>
        public async ValueTask<bool?> SaveLogoDbEntry(SharedLogo sharedLogo)
        {
            if (sharedLogo.Data != null)
            {
                await Vault.Write(sharedLogo.FileServerName, async stream =>
                {
                    await stream.WriteAsync(sharedLogo.Data, 0, sharedLogo.Data.Length);
                });
            }

            OnLogo(logo => logo.InsertOrReplace(CustomLogoRecord.FromDomain(sharedLogo)));

            return true;
        }

        public void SaveTheme(SharedTheme sharedTheme)
        {
            OnTheme(theme => theme.InsertOrReplace(CustomThemeRecord.FromDomain(sharedTheme, Serializer)));
        }

        /// <summary>
        /// Converts every theme with the serializer and passes them all to InsertOrReplaceMany in
        /// one call.
        /// </summary>
        public void UpdateThemes(IEnumerable<SharedTheme> sharedThemes)
        {
            OnTheme(theme =>
                theme.InsertOrReplaceMany(sharedThemes.Select(t => CustomThemeRecord.FromDomain(t, Serializer))));
        }

        /// <summary>
        /// Each table has a pair of helpers: the From helpers run a query and return its value, and
        /// the On helpers run a write with no result.
        /// </summary>
        private T FromLogo<T>(Func<CrudTable<CustomLogoRecord>, T> func)
            => Store.From(func);

        private void OnLogo(Action<CrudTable<CustomLogoRecord>> action)
            => Store.On(action);

        private T FromTheme<T>(Func<CrudTable<CustomThemeRecord>, T> func)
            => Store.From(func);

        private void OnTheme(Action<CrudTable<CustomThemeRecord>> action)
            => Store.On(action);

        private T FromLanguage<T>(Func<CrudTable<LanguagesRecord>, T> func)
            => Store.From(func);

        private void OnLanguage(Action<CrudTable<LanguagesRecord>> action)
            => Store.On(action);
    }
}
