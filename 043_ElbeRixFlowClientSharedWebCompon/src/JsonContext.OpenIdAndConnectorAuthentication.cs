/*
 * Provides System.Text.Json metadata for two data-contract types so they can be serialized without
 * reflection. For SharedUltimateOpenIdConfiguration, a property initializer builds fifteen
 * property descriptors with typed getters and setters, and a separate handler writes the same
 * fifteen values straight to a Utf8JsonWriter. For SharedConnectorAuthenticationInfo, a lazily
 * cached property asks Options for the type info, and a factory builds it from a creator, a
 * property initializer and a serialize handler unless a runtime custom converter supplies it
 * first. When a member is added to or removed from either model, the descriptor array, its size
 * and the handler's write calls all have to change together.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents
{
    public partial class JsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds one JsonPropertyInfo per serialized property of
        /// SharedUltimateOpenIdConfiguration, each bound to the given options. Every block fills a
        /// JsonPropertyInfoValues&lt;T&gt; with a static getter and setter that cast the object to
        /// the model type, then passes it to JsonMetadataServices.CreatePropertyInfo&lt;T&gt;.
        /// Converter is null, so the converter for T comes from options. JsonPropertyName is null,
        /// so the JSON name is derived from PropertyName, subject to any naming policy in options.
        /// The resulting array order is the order the metadata-driven path uses for the properties.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] SharedUltimateOpenIdConfigurationPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The size is fixed at 15 and slots 0 through 14 are filled below. A new property
            // needs a larger array, or its assignment throws IndexOutOfRangeException. An unfilled
            // slot would stay null.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[15];
            // Slot 0 is the AuthorityUrl string. The following blocks have the same shape; only
            // the type argument, the accessors and PropertyName change.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).AuthorityUrl,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).AuthorityUrl = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "AuthorityUrl",
                JsonPropertyName = null
            };
            // The index here must match the block's position. Reusing an index silently overwrites
            // an earlier descriptor and leaves a slot null.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).ClientId,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).ClientId = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ClientId",
                JsonPropertyName = null
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).Scope,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).Scope = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Scope",
                JsonPropertyName = null
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);
            // AuthenticationFlow is a model-specific type with no converter set here, so its read
            // and write behaviour comes from whatever options resolve for that type.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::ElbeRix.Flow.Communication.DC.Administration.AuthenticationFlow>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).AuthenticationFlow,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).AuthenticationFlow = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "AuthenticationFlow",
                JsonPropertyName = null
            };
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::ElbeRix.Flow.Communication.DC.Administration.AuthenticationFlow>(options, info3);
            // The bool setters have no null-forgiving operator because a value type cannot be
            // null, and a JSON null for these properties fails to convert.
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).DoNotRequireAuthorizationCodeHash,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).DoNotRequireAuthorizationCodeHash = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "DoNotRequireAuthorizationCodeHash",
                JsonPropertyName = null
            };
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info4);
            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).DoNotRequireAccessTokenHash,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).DoNotRequireAccessTokenHash = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "DoNotRequireAccessTokenHash",
                JsonPropertyName = null
            };
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info5);
            var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).DoNotValidateDiscoveryEndpoints,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).DoNotValidateDiscoveryEndpoints = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "DoNotValidateDiscoveryEndpoints",
                JsonPropertyName = null
            };
            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info6);
            var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).DoNotValidateIssuerName,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).DoNotValidateIssuerName = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "DoNotValidateIssuerName",
                JsonPropertyName = null
            };
            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info7);
            // UserNameClaimsKey is a string read and written as-is; an empty string and null stay
            // distinct, since the setter stores whatever was read.
            var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).UserNameClaimsKey,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).UserNameClaimsKey = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "UserNameClaimsKey",
                JsonPropertyName = null
            };
            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info8);
            var info9 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).ExcludeDomain,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).ExcludeDomain = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ExcludeDomain",
                JsonPropertyName = null
            };
            properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info9);
            var info10 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).IsActive,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).IsActive = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "IsActive",
                JsonPropertyName = null
            };
            properties[10] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info10);
            var info11 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).AllowUserPasswordLogin,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).AllowUserPasswordLogin = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "AllowUserPasswordLogin",
                JsonPropertyName = null
            };
            properties[11] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info11);
            // ExtraQueryParams is held as one string rather than a collection, so any structure
            // inside it is opaque to the serializer.
            var info12 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).ExtraQueryParams,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).ExtraQueryParams = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ExtraQueryParams",
                JsonPropertyName = null
            };
            properties[12] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info12);
            // ClockSkew is an int with default NumberHandling. A plain JSON number such as 30
            // reads as 30, while a quoted "30" is rejected unless the options' number handling
            // allows reading numbers from strings. Values outside the int range also fail.
            var info13 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).ClockSkew,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).ClockSkew = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ClockSkew",
                JsonPropertyName = null
            };
            properties[13] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info13);
            var info14 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).EphemeralBrowserSession,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration)obj).EphemeralBrowserSession = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "EphemeralBrowserSession",
                JsonPropertyName = null
            };
            properties[14] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info14);
            // The array is handed back to the library, which calls this initializer through the
            // type info's PropertyMetadataInitializer when property metadata is first needed.
            return properties;
        }

        /// <summary>
        /// Writes a SharedUltimateOpenIdConfiguration directly, without walking the descriptor
        /// array. The names come from the PropName_ members, not from the descriptors above, so a
        /// rename has to be made in both places. The write order here fixes the order of properties
        /// in the output.
        /// </summary>
        private void SharedUltimateOpenIdConfigurationSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration? value)
        {
            // A null instance becomes a JSON null literal rather than an empty object, so a reader
            // sees null and not {}.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            // Utf8JsonWriter.WriteString writes a JSON null when the string is null, so
            // AuthorityUrl, ClientId, Scope, UserNameClaimsKey and ExtraQueryParams always appear,
            // even when unset.
            writer.WriteString(PropName_AuthorityUrl, value.AuthorityUrl);
            writer.WriteString(PropName_ClientId, value.ClientId);
            writer.WriteString(PropName_Scope, value.Scope);
            // The name is written on its own because the value goes through the general serializer
            // instead of a typed writer method.
            writer.WritePropertyName(PropName_AuthenticationFlow);
            // The third argument is this context's AuthenticationFlow type-info property, not the
            // model's property of the same name. It supplies the converter and settings for the
            // value written under the name from the previous line.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.AuthenticationFlow, AuthenticationFlow);
            // Each bool is written as a true or false literal, including false, so none of these
            // flags is ever left out.
            writer.WriteBoolean(PropName_DoNotRequireAuthorizationCodeHash, value.DoNotRequireAuthorizationCodeHash);
            writer.WriteBoolean(PropName_DoNotRequireAccessTokenHash, value.DoNotRequireAccessTokenHash);
            writer.WriteBoolean(PropName_DoNotValidateDiscoveryEndpoints, value.DoNotValidateDiscoveryEndpoints);
            writer.WriteBoolean(PropName_DoNotValidateIssuerName, value.DoNotValidateIssuerName);
            writer.WriteString(PropName_UserNameClaimsKey, value.UserNameClaimsKey);
            writer.WriteBoolean(PropName_ExcludeDomain, value.ExcludeDomain);
            writer.WriteBoolean(PropName_IsActive, value.IsActive);
            writer.WriteBoolean(PropName_AllowUserPasswordLogin, value.AllowUserPasswordLogin);
            writer.WriteString(PropName_ExtraQueryParams, value.ExtraQueryParams);
            // ClockSkew is written as a bare JSON number; for example, a value of 30 produces the
            // ClockSkew property followed by 30 with no quotes, matching what the descriptor
            // accepts on read.
            writer.WriteNumber(PropName_ClockSkew, value.ClockSkew);
            writer.WriteBoolean(PropName_EphemeralBrowserSession, value.EphemeralBrowserSession);
            // Closes the object opened above. Every WriteStartObject needs this matching call, or
            // the writer is left inside an unfinished object.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Resolves the type info on first access through Options.GetTypeInfo and caches it in the
        /// backing field with ??=, so later reads return the same instance. The cast requires
        /// Options to return a JsonTypeInfo typed exactly for SharedConnectorAuthenticationInfo.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo> SharedConnectorAuthenticationInfo => _SharedConnectorAuthenticationInfo ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo>)Options.GetTypeInfo(typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo));

        /// <summary>
        /// Builds the type info for SharedConnectorAuthenticationInfo in one of two ways. It uses
        /// the result of the runtime-converter check when that call returns true; otherwise it
        /// describes the type as a plain object with a parameterless constructor and lazily built
        /// property metadata. Either way, the result is tagged with this context before it is
        /// returned.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo> Create_SharedConnectorAuthenticationInfo(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When this call returns true, jsonTypeInfo comes from the call and the object
            // description below is skipped completely, including its serialize handler.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo>
                {
                    // Deserialization first creates an empty instance through the public
                    // parameterless constructor, then assigns properties one by one; no
                    // constructor parameters are bound, because both parameterized-constructor
                    // entries are null.
                    ObjectCreator = static () => new global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SharedConnectorAuthenticationInfoPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = SharedConnectorAuthenticationInfoSerializeHandler
                };
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo>(options, objectInfo);
                // Default NumberHandling at type level leaves numeric reading and writing to the
                // options and any per-property settings.
                jsonTypeInfo.NumberHandling = default;
            }
            // Set on both paths, so even a type info from the runtime-converter check records this
            // context as the resolver it came from.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
