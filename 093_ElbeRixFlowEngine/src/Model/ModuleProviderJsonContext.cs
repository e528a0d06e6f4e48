using System.Text.Json;
using System.Text.Json.Serialization;

namespace ElbeRix.Flow.Engine.Model;

[JsonSourceGenerationOptions(PropertyNameCaseInsensitive = true)]
[JsonSerializable(typeof(Dictionary<string, Dictionary<string, string>>))]

public partial class ModuleProviderJsonContext : JsonSerializerContext
{

}
