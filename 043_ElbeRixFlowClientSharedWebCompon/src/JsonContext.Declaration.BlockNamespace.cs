using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Authentication;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ElbeRix.Flow.Client.SharedWebComponents
{
    [JsonSerializable(typeof(SharedSession))]
    [JsonSerializable(typeof(SharedServerInfo))]
    [JsonSerializable(typeof(SharedTheme))]
    [JsonSerializable(typeof(List<SharedSuitcase>))]
    [JsonSerializable(typeof(List<SharedExternalCredential>))]
    [JsonSerializable(typeof(List<SharedConnectorAuthenticationInfo>))]
    [JsonSerializable(typeof(List<SharedSuitcaseInstance>))]
    [JsonSerializable(typeof(List<SharedMenuConfiguration>))]
    [JsonSerializable(typeof(List<SharedExecutionSeed>))]
    [JsonSerializable(typeof(List<SharedExecutionInfo>))]
    [JsonSerializable(typeof(List<SharedMenuConfiguration>))]
    public partial class JsonContext : JsonSerializerContext
    {
    }
}
