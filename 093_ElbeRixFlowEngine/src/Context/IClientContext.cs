/*
 * Combines IClientKit and IPackingKit with the client's language code and ClientType.
 */
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Context;

public interface IClientContext : IClientKit, IPackingKit
{
	string LanguageCode { get; }
	ClientType ClientType { get; }
}
