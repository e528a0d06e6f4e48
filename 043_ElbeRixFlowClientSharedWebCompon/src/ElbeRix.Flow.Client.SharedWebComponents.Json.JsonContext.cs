/*
 * Supplies System.Text.Json metadata for several authentication and shared data-contract types, so
 * that each member is reached through a compiled getter and setter lambda rather than found by
 * reflection. For each object type, a public property caches the JsonTypeInfo it gets from
 * Options. A Create_ method builds that info from an object creator, a property-metadata
 * initializer and a serialize handler. A PropInit method lists each JSON property with its name,
 * declared type, getter and setter, and the serialize handlers write those same properties in the
 * same order straight to a Utf8JsonWriter. SharedAccessLevel is an enum and gets a value info
 * around an enum converter instead, and every Create_ method lets a converter found at run time
 * take precedence before marking the result as coming from this context.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents
{
    using global::ElbeRix.Flow.Communication.DC;
    using global::ElbeRix.Flow.Communication.DC.Administration.Branding;
    using global::ElbeRix.Flow.Communication.DC.Authentication;
    using global::System;
    using global::System.Buffers;
    using global::System.Reflection;
    using global::System.Runtime.CompilerServices;
    using global::System.Text.Encodings.Web;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    public partial class JsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the six property descriptors for SharedConnectorAuthenticationInfo against the
        /// given options. Each descriptor pairs the CLR property name with a typed getter and
        /// setter that cast the boxed object back to SharedConnectorAuthenticationInfo. The slot
        /// order here matches the order in which SharedConnectorAuthenticationInfoSerializeHandler
        /// writes the same properties.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] SharedConnectorAuthenticationInfoPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array size must equal the number of infoN blocks below. Each block fills exactly
            // one slot, 0 through 5, and a slot left unfilled would leave a null entry in the
            // returned array.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[6];
            // AuthDefinitionType is typed as SharedClientAuthDefinitionType. Converter is left
            // null, so the converter for that type is resolved from the options rather than fixed
            // here.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::ElbeRix.Flow.Communication.DC.SharedClientAuthDefinitionType>
            {
                // These flags describe a public, non-virtual property. IgnoreCondition and
                // NumberHandling are left null, so they defer to the options-level settings.
                // JsonPropertyName is null, so the JSON name comes from PropertyName, subject to
                // any naming policy in the options.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo),
                Converter = null,
                Getter = static (obj) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo)obj).AuthDefinitionType,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo)obj).AuthDefinitionType = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "AuthDefinitionType",
                JsonPropertyName = null
            };
            // CreatePropertyInfo turns the plain value bag into a JsonPropertyInfo bound to these
            // options. The same step follows each of the remaining blocks.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo),
                Converter = null,
                Getter = static (obj) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo)obj).ConnectorInstanceName!,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo)obj).ConnectorInstanceName = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "ConnectorInstanceName",
                JsonPropertyName = null
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);
            // ConnectorInstanceId is a nullable Guid, so its descriptor is typed Nullable<Guid>. A
            // JSON null therefore reads back as null rather than Guid.Empty.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<global::System.Guid>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo),
                Converter = null,
                Getter = static (obj) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo)obj).ConnectorInstanceId,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo)obj).ConnectorInstanceId = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "ConnectorInstanceId",
                JsonPropertyName = null
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo),
                Converter = null,
                Getter = static (obj) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo)obj).Credential!,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo)obj).Credential = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Credential",
                JsonPropertyName = null
            };
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);
            // Refresh is mapped like Credential: a plain string matched by its CLR name, with no
            // custom converter.
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo),
                Converter = null,
                Getter = static (obj) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo)obj).Refresh!,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo)obj).Refresh = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Refresh",
                JsonPropertyName = null
            };
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info4);
            // ExpireTime uses Nullable<DateTimeOffset>, so the offset travels with the value and
            // null stays a valid state instead of turning into DateTimeOffset.MinValue.
            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Nullable<global::System.DateTimeOffset>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo),
                Converter = null,
                Getter = static (obj) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo)obj).ExpireTime,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo)obj).ExpireTime = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "ExpireTime",
                JsonPropertyName = null
            };
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info5);
            return properties;
        }

        /// <summary>
        /// Writes a SharedConnectorAuthenticationInfo directly to the writer under the names held
        /// in the PropName_ members, in the same order as the descriptor array. Strings go through
        /// WriteString. The enum, Guid and DateTimeOffset values are handed to
        /// JsonSerializer.Serialize with this context's type info for their type.
        /// </summary>
        private void SharedConnectorAuthenticationInfoSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo? value)
        {
            // A null instance becomes a bare JSON null token rather than an empty object, and
            // nothing else is written.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // WritePropertyName has to come first because JsonSerializer.Serialize writes only the
            // value. The name and the value together form one member of the open object.
            writer.WritePropertyName(PropName_AuthDefinitionType);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.AuthDefinitionType, SharedClientAuthDefinitionType);
            // Utf8JsonWriter writes a null string as the JSON literal null, so this member is
            // present in every written object, with or without a value.
            writer.WriteString(PropName_ConnectorInstanceName, value.ConnectorInstanceName);
            writer.WritePropertyName(PropName_ConnectorInstanceId);
            // The NullableGuid type info handles the empty case. An unset id appears as null, and
            // a set one is written as the Guid's string form.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.ConnectorInstanceId, NullableGuid);
            writer.WriteString(PropName_Credential, value.Credential);
            writer.WriteString(PropName_Refresh, value.Refresh);
            writer.WritePropertyName(PropName_ExpireTime);
            // ExpireTime follows the same pattern: the name first, then the value through the
            // NullableDateTimeOffset type info, giving null when it is unset.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.ExpireTime, NullableDateTimeOffset);
            // Closes the object opened by WriteStartObject. Every path that opened it must reach
            // this call, or the writer is left in the middle of an object.
            writer.WriteEndObject();
        }
        /// <summary>
        /// Public entry point for SharedExternalCredential metadata. The first read asks Options
        /// for the type info and stores it in _SharedExternalCredential, and later reads return the
        /// stored instance without asking again.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential> SharedExternalCredential
        {
            get => _SharedExternalCredential ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential>)Options.GetTypeInfo(typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential));
        }

        /// <summary>
        /// Builds the type info for SharedExternalCredential. The parameterless constructor creates
        /// instances during reading, SharedExternalCredentialPropInit produces the property
        /// metadata on demand, and SharedExternalCredentialSerializeHandler is supplied for
        /// writing.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential> Create_SharedExternalCredential(global::System.Text.Json.JsonSerializerOptions options)
        {

            // When TryGetTypeInfoForRuntimeCustomConverter reports success, the type info it
            // returns is kept as is and none of the object metadata below is built. A converter
            // supplied through the options therefore wins over this description.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential>
                {
                    // ObjectWithParameterizedConstructorCreator and
                    // ConstructorParameterMetadataInitializer are both null. Reading therefore
                    // creates an empty instance first and then assigns each property through its
                    // setter.
                    ObjectCreator = static () => new global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SharedExternalCredentialPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = SharedExternalCredentialSerializeHandler
                };

                // CreateObjectInfo combines the creator, the property initializer and the handler
                // into one JsonTypeInfo<SharedExternalCredential> bound to options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential>(options, objectInfo);
                // Null means there is no type-level number-handling override, so numbers follow
                // the options or each property's own setting.
                jsonTypeInfo.NumberHandling = default(global::System.Nullable<global::System.Text.Json.Serialization.JsonNumberHandling>);
            }

            // Set on both branches, including when the info came from a runtime converter, so the
            // returned type info records this context as its resolver.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds five descriptors for SharedExternalCredential: three strings (Domain, UserName,
        /// Password) and two bools (Encrypted, IsFlowDomain), in slots 0 to 4. That is the order in
        /// which the serialize handler writes them.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] SharedExternalCredentialPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[5];
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential),
                Converter = null,
                Getter = static (obj) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential)obj).Domain!,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential)obj).Domain = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Domain",
                JsonPropertyName = null
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential),
                Converter = null,
                Getter = static (obj) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential)obj).UserName!,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential)obj).UserName = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "UserName",
                JsonPropertyName = null
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential),
                Converter = null,
                Getter = static (obj) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential)obj).Password!,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential)obj).Password = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Password",
                JsonPropertyName = null
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);
            // Encrypted is a plain bool and cannot be null. If the JSON omits it, the setter is
            // not called and the value stays whatever the constructor left.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential),
                Converter = null,
                Getter = static (obj) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential)obj).Encrypted,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential)obj).Encrypted = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "Encrypted",
                JsonPropertyName = null
            };
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential),
                Converter = null,
                Getter = static (obj) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential)obj).IsFlowDomain,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential)obj).IsFlowDomain = value!,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "IsFlowDomain",
                JsonPropertyName = null
            };
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info4);
            return properties;
        }

        /// <summary>
        /// Writes SharedExternalCredential with its three strings through WriteString and its two
        /// flags through WriteBoolean. The flags always appear as true or false, while the strings
        /// may appear as null.
        /// </summary>
        private void SharedExternalCredentialSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential? value)
        {
            // A null instance writes JSON null and returns before any object is opened.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_Domain, value.Domain);
            writer.WriteString(PropName_UserName, value.UserName);
            writer.WriteString(PropName_Password, value.Password);
            // WriteBoolean writes the flag value directly. No type info lookup is needed, unlike
            // the nullable members of SharedConnectorAuthenticationInfo.
            writer.WriteBoolean(PropName_Encrypted, value.Encrypted);
            writer.WriteBoolean(PropName_IsFlowDomain, value.IsFlowDomain);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Caches the enum's type info in _SharedAccessLevel on first access, using the same
        /// pattern as the object-type properties.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SharedAccessLevel> SharedAccessLevel
        {
            get => _SharedAccessLevel ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SharedAccessLevel>)Options.GetTypeInfo(typeof(global::ElbeRix.Flow.Communication.DC.SharedAccessLevel));
        }

        /// <summary>
        /// SharedAccessLevel is an enum, so it gets a value info with no property metadata and no
        /// serialize handler. The converter alone decides how the value is read and written.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SharedAccessLevel> Create_SharedAccessLevel(global::System.Text.Json.JsonSerializerOptions options)
        {

            // As with the object types, a converter found through the options is used in place of
            // the default enum handling.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::ElbeRix.Flow.Communication.DC.SharedAccessLevel>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SharedAccessLevel> jsonTypeInfo))
            {
                // GetEnumConverter supplies the library's built-in enum converter for
                // SharedAccessLevel with these options. CreateValueInfo wraps it as the type's
                // whole metadata.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::ElbeRix.Flow.Communication.DC.SharedAccessLevel>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::ElbeRix.Flow.Communication.DC.SharedAccessLevel>(options));
            }

            // Recorded on both paths, so the value info reports this context as its resolver.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// SharedAssemblyVersion metadata is cached in _SharedAssemblyVersion the same way: the
        /// first read resolves it from Options, and later reads reuse it.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SharedAssemblyVersion> SharedAssemblyVersion
        {
            get => _SharedAssemblyVersion ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SharedAssemblyVersion>)Options.GetTypeInfo(typeof(global::ElbeRix.Flow.Communication.DC.SharedAssemblyVersion));
        }

        /// <summary>
        /// Follows the same steps as Create_SharedExternalCredential, using the
        /// SharedAssemblyVersion parameterless constructor, SharedAssemblyVersionPropInit and
        /// SharedAssemblyVersionSerializeHandler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SharedAssemblyVersion> Create_SharedAssemblyVersion(global::System.Text.Json.JsonSerializerOptions options)
        {

            // A converter supplied through the options again replaces the whole object description
            // for SharedAssemblyVersion.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::ElbeRix.Flow.Communication.DC.SharedAssemblyVersion>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SharedAssemblyVersion> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::ElbeRix.Flow.Communication.DC.SharedAssemblyVersion>
                {
                    // Reading always starts from an empty SharedAssemblyVersion, because no
                    // parameterized constructor is described.
                    ObjectCreator = static () => new global::ElbeRix.Flow.Communication.DC.SharedAssemblyVersion(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SharedAssemblyVersionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = SharedAssemblyVersionSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::ElbeRix.Flow.Communication.DC.SharedAssemblyVersion>(options, objectInfo);
                // No type-level number handling is set, so the options or individual properties
                // govern how numbers are treated.
                jsonTypeInfo.NumberHandling = default(global::System.Nullable<global::System.Text.Json.Serialization.JsonNumberHandling>);
            }

            // Marks the info as coming from this context on both paths, then returns it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
