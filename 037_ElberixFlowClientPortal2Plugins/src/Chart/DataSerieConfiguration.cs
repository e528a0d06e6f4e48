/*
 * Settings of one chart data series. ChartConfiguration holds a list of these, and the translation
 * builders read them.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace Elberix.Flow.Client.Portal2.Plugins.Chart;

public class DataSerieConfiguration
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string FieldColumn { get; set; }
    public string Color { get; set; }
    public string TranslationKey { get; set; }
}
