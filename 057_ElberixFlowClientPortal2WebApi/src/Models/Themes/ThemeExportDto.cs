/*
 * Holds the name of the theme selected for export.
 */
using System.Net.Http;
using System.Text.Json.Serialization;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Themes
{
    public class ThemeExportDto
    {
        public string SelectedTheme { get; set; }
    }
}
