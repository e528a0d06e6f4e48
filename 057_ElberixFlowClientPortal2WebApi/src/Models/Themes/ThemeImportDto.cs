/*
 * Wraps a theme file input, referenced by its full namespace, for theme import.
 */
using System.Net.Http;
using System.Text.Json.Serialization;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Themes
{
    public class ThemeImportDto
    {
        public Elberix.Flow.Client.Portal2.Dto.ImportExport.ThemeFileInput FileInput { get; set; }
    }
}
