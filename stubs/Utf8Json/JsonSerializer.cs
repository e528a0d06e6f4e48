// Stand-in for the Utf8Json package, which NuGet does not serve here. It holds only the members
// that 027 Elberix.Flow.Client.Portal.Dto.ImportExport calls and hands them on to
// System.Text.Json with the defaults of Utf8Json's standard resolver: property names as declared,
// matched case-sensitively.
namespace Utf8Json;

public static class JsonSerializer
{
    /// <summary>
    /// Reads a JSON text into T.
    /// </summary>
    public static T Deserialize<T>(string json)
    {
        return System.Text.Json.JsonSerializer.Deserialize<T>(json);
    }
}
