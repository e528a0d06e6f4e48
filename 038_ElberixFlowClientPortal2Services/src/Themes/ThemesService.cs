/*
 * Manages portal themes stored as Theme entities: listing, adding, updating and deleting them, and
 * exporting or importing one as an encoded string. Colours go into an entity through
 * IColorService.SetColors, which writes them as JSON. They come back out through the private
 * Deserialize, which builds the BasePortalTheme returned by Get, Add, Import and the writing path
 * of Update. Name lookups all go through GetThemeByName. Base themes are protected: Update leaves
 * them untouched and Delete refuses them. Export serializes, compresses and encrypts, and Import
 * undoes those steps in reverse order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.Dto.Settings;
using Elberix.Flow.Client.Portal2.Dto.Themes;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;

namespace Elberix.Flow.Client.Portal2.Services.Themes
{
    public class ThemesService : IThemesService
	{
		private readonly IPortalUnitOfWork portalUnitOfWork;
		private readonly INcJsonConverter converter;
		private readonly IApiMessageService apiMessageService;
		private readonly IUniqueIdentifierProvider uniqueIdentifierProvider;
		private readonly IColorService colorService;

		public ThemesService(IPortalUnitOfWork portalUnitOfWork, INcJsonConverter converter, IApiMessageService apiMessageService,
			IUniqueIdentifierProvider uniqueIdentifierProvider, ThemeUniqueIdentifierService themeUniqueIdentifierService, IColorService colorService)
		{
			this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
			this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
			this.apiMessageService = apiMessageService ?? throw new ArgumentNullException(nameof(apiMessageService));
			this.uniqueIdentifierProvider = uniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(uniqueIdentifierProvider));
			this.colorService = colorService ?? throw new ArgumentNullException(nameof(colorService));
			// Configures the shared identifier provider with the theme-specific service so that
			// Import can generate a new name when there is a clash.
			this.uniqueIdentifierProvider.SetUniqueIdentifierProvider(themeUniqueIdentifierService);
		}

		public IEnumerable<BasePortalTheme> Get()
		{
			// ToList loads all themes into memory before sorting, which puts base themes first;
			// the Select is lazy, so deserialization runs each time the result is enumerated.
			return portalUnitOfWork.ThemeRepository
				.Get()
				.ToList()
				.OrderByDescending(x => x.IsBase)
				.Select(rawTheme => Deserialize(rawTheme));
		}

		public Theme GetThemeByName(string themeName)
		{
			// Returns null when no theme has the name; SingleOrDefault throws
			// InvalidOperationException if several do.
			return portalUnitOfWork.ThemeRepository.Get()
				.SingleOrDefault(t =>
					t.Name == themeName);
		}

		public BasePortalTheme Add(BasePortalTheme basePortalTheme)
		{
			var found = GetThemeByName(basePortalTheme.Name);
			if (found != null)
			{
				throw new ArgumentException("Theme already in database");
			}

			found = new Theme
			{
				Name = basePortalTheme.Name
			};

			colorService.SetColors(basePortalTheme, found);

			portalUnitOfWork.ThemeRepository.Add(found);
			return Deserialize(found);
		}

		public BasePortalTheme Update(BasePortalTheme basePortalTheme)
		{
			// Null input and DTOs flagged as base are handed back unchanged with nothing written.
			// The stored flag is checked again below because the DTO's IsBase need not match the
			// database.
			if (basePortalTheme == null || basePortalTheme.IsBase)
			{
				return basePortalTheme;
			}

			var found = GetThemeByName(basePortalTheme.Name);
			if (found == null)
			{
				throw new ArgumentException("Theme not found in database");
			}

			if (found.IsBase)
			{
				return basePortalTheme;
			}

			colorService.SetColors(basePortalTheme, found);

			portalUnitOfWork.ThemeRepository.Update(found);
			return Deserialize(found);
		}

		public void Delete(string name)
		{
			var found = GetThemeByName(name);
			if (found == null)
			{
				throw new ArgumentException("Theme not found in database");
			}

			if (found.IsBase)
			{
				throw new ArgumentException("Can not remove base theme");
			}

			// Single throws unless exactly one property has this key. The active theme setting is
			// reset to a base theme and the extended flag is cleared whichever theme is deleted,
			// and both properties are updated before the theme row is removed.
			var theme = portalUnitOfWork.PortalPropertyRepository.Get().Single(x => x.PropertyKey == "Theme");
			theme.PropertyValue = DAL.Enums.BaseThemes.ElberixRoyalBlue;

			var isThemeExtended = portalUnitOfWork.PortalPropertyRepository.Get().Single(x => x.PropertyKey == "IsThemeExtended");
			isThemeExtended.PropertyValue = "False";

			portalUnitOfWork.PortalPropertyRepository.Update(theme);
			portalUnitOfWork.PortalPropertyRepository.Update(isThemeExtended);
			portalUnitOfWork.ThemeRepository.Delete(found);
		}

		public string Export(string themeName)
		{
			var found = GetThemeByName(themeName);

			if (found == null)
			{
				return null;
			}

			var theme = Deserialize(found);
			var serializedTheme = converter.SerializeObject(theme);
			// The exported string is the encrypted, compressed JSON of the whole DTO, including Id
			// and IsBase.
			var compressedAndSerializedTheme = apiMessageService.Compress(serializedTheme);

			return apiMessageService.Encrypt(compressedAndSerializedTheme);
		}

		public BasePortalTheme Import(string fileContent)
		{
			var decryptedContent = apiMessageService.Decrypt(fileContent);
			var decompressedAndDecryptedContent = apiMessageService.Decompress(decryptedContent);
			var theme = converter.DeserializeObject<BasePortalTheme>(decompressedAndDecryptedContent);

			if (theme == null)
			{
				return null;
			}

			// Trailing whitespace is trimmed before the lookup. A name already in use is replaced
			// with one generated from the existing name instead of throwing as Add does. The
			// imported Id and IsBase are dropped because a fresh entity is built.
			theme.Name = theme.Name.TrimEnd();
			var existing = GetThemeByName(theme.Name);
			var uniqueName = existing == null
				? theme.Name
				    : uniqueIdentifierProvider.CreateUniqueIdentifier(existing.Name, string.Empty);

			var found = new Theme
			{
				Name = uniqueName
			};

			colorService.SetColors(theme, found);

			portalUnitOfWork.ThemeRepository.Add(found);
			return Deserialize(found);
		}
		
		/// <summary>
		/// Reverses SetColors by reading each JSON column back into its colour type; Id, Name and
		/// IsBase are copied as they are.
		/// </summary>
		private BasePortalTheme Deserialize(Theme theme)
		{
			return new BasePortalTheme
			{
				Id = theme.Id,
				Name = theme.Name,
				IsBase = theme.IsBase,
				PrimaryColor = converter.DeserializeObject<ExtendedColor>(theme.PrimaryColor),
				SecondaryColor = converter.DeserializeObject<ExtendedColor>(theme.SecondaryColor),
				Text = converter.DeserializeObject<FontColor>(theme.Text),
				PrimaryText = converter.DeserializeObject<FontColor>(theme.PrimaryText),
				SecondaryText = converter.DeserializeObject<FontColor>(theme.SecondaryText),
				Background = converter.DeserializeObject<ThemeColor>(theme.Background),
				DashboardBackground = converter.DeserializeObject<ThemeColor>(theme.DashboardBackground)
			};
		}
	}
}
