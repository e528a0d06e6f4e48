/*
 * Copies the seven colour settings of a portal theme DTO onto a Theme entity, storing each one as
 * a JSON string made by the injected converter.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;
using System;
using Elberix.Flow.Client.Portal2.Dto.Themes;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;

namespace Elberix.Flow.Client.Portal2.Services.Themes
{
	public class ColorService : IColorService
	{
		private readonly INcJsonConverter converter;

		public ColorService(INcJsonConverter converter)
		{
			this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
		}

		/// <summary>
		/// Overwrites only the colour fields of theme, leaving Name, Id and IsBase as they were;
		/// ThemesService.Deserialize reads these strings back with the matching colour types.
		/// </summary>
		public void SetColors(BasePortalTheme basePortalTheme, Theme theme)
		{
			theme.PrimaryColor = converter.SerializeObject(basePortalTheme.PrimaryColor);
			theme.SecondaryColor = converter.SerializeObject(basePortalTheme.SecondaryColor);
			theme.Text = converter.SerializeObject(basePortalTheme.Text);
			theme.PrimaryText = converter.SerializeObject(basePortalTheme.PrimaryText);
			theme.SecondaryText = converter.SerializeObject(basePortalTheme.SecondaryText);
			theme.Background = converter.SerializeObject(basePortalTheme.Background);
			theme.DashboardBackground = converter.SerializeObject(basePortalTheme.DashboardBackground);
		}
	}
}
