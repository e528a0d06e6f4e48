/*
 * Declares setting colors across a base portal theme DTO and a Theme entity.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.Dto.Themes;

namespace Elberix.Flow.Client.Portal2.Services.Themes
{
    public interface IColorService
    {
        void SetColors(BasePortalTheme basePortalTheme, Theme theme);
    }
}
