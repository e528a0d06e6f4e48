using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Text.Json.Serialization;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using System.Text.Json;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Client.SharedWebComponents;

[JsonSerializable(typeof(SharedServerInfo))]
[JsonSerializable(typeof(SharedSession))]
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
{}
