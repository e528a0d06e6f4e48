using System.ComponentModel;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Context;

public class ClientContext : IClientContext
{
    private readonly Func<string> _languageCode;

    public ClientContext(Writer writer, Func<string> languageCode, ClientType clientType)
    {
        // Rejects integers cast to ClientType that are not declared members.
        if (!Enum.IsDefined(typeof(ClientType), clientType))
        {
            throw new InvalidEnumArgumentException(nameof(clientType), (int)clientType, typeof(ClientType));
        }
        
        ClientType = clientType;
        Writer = writer;
        _languageCode = languageCode;
    }

    public ClientType ClientType { get; }
    public Writer Writer { get; }

    /// <summary>
    /// This context packs with the manual converters only, so it has no formatter or type
    /// resolver, as the packing contexts it creates have none.
    /// </summary>
    public Formatter Formatter => null;

    public IUnpackingTypeResolver TypeResolver => null;

    /// <summary>
    /// Given by the host that opens SQLite tables; null when the host has none.
    /// </summary>
    public ISQLitePlatform SQLitePlatform { get; init; }

    /// <summary>
    /// The delegate runs on every read, so a changed language shows up at once. The code is
    /// lowercased with the current culture.
    /// </summary>
    public string LanguageCode => _languageCode.Invoke().ToLower(); 
    
    public PackingContext CreatePackingContext() => new(Writer, FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
}
