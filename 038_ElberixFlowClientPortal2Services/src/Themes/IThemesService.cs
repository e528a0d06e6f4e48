/*
 * Declares the theme operations: list, add, update and delete portal themes, look up a stored
 * Theme entity by name, and export a theme to text or import one from text.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Themes;
using Elberix.Flow.Client.Portal2.DAL.Entities;

namespace Elberix.Flow.Client.Portal2.Services.Themes;


public interface IThemesService
{
    IEnumerable<BasePortalTheme> Get();
    BasePortalTheme Update(BasePortalTheme theme);
    BasePortalTheme Add(BasePortalTheme theme);
    void Delete(string name);
    Theme GetThemeByName(string themeName);
    string Export(string themeName);
    BasePortalTheme Import(string fileContent);
}
