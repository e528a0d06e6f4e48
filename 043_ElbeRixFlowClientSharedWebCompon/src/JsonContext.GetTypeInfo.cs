/*
 * Supplies System.Text.Json metadata for a fixed set of data-contract types, collections and
 * primitives, so they can be serialized without runtime reflection over those types. Serialization
 * asks this context through Options for a type. The options call back into the explicit
 * IJsonTypeInfoResolver.GetTypeInfo, which matches the exact type and calls the matching Create_
 * method. Every Create_ method shown first looks for a custom converter in the supplied options,
 * and uses a built-in converter only when none is found. The typed properties, such as Guid and
 * String, cache the result of their first lookup in a backing field.
 */
#pragma warning disable

namespace ElbeRix.Flow.Client.SharedWebComponents
{
    using global::ElbeRix.Flow.Communication.DC;
    using global::System;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    public partial class JsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Passes null options to the base class, while the overload below hands the caller's
        /// options to it. Either way, later lookups go through the Options property.
        /// </summary>
        public JsonContext() : base(null)
        {
        }

        /// <summary>
        /// Hands the caller's options to the base class. Any converters registered in them are
        /// consulted by every Create_ method before the built-in converter is used.
        /// </summary>
        public JsonContext(JsonSerializerOptions options) : base(options)
        {
        }

        /// <summary>
        /// Builds metadata for DateTimeOffset? from the options passed in, not from this context's
        /// own Options, because the options object is the one asking.
        /// </summary>
        private JsonTypeInfo<global::System.Nullable<global::System.DateTimeOffset>> Create_NullableDateTimeOffset(JsonSerializerOptions options)
        {
            // A converter registered in options.Converters that accepts DateTimeOffset? takes
            // priority over the default nullable wrapping.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Nullable<global::System.DateTimeOffset>>(options, out JsonTypeInfo<global::System.Nullable<global::System.DateTimeOffset>> jsonTypeInfo))
            {
                // Wraps the converter the options hold for DateTimeOffset, so a JSON null maps to
                // a null value and any other token goes to the underlying converter.
                JsonConverter converter = JsonMetadataServices.GetNullableConverter<global::System.DateTimeOffset>(options);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::System.Nullable<global::System.DateTimeOffset>>(options, converter);
            }
            // Set on both paths, so metadata built from a custom converter is also attributed to
            // this context.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Cached on first read. Options.GetTypeInfo reaches Create_Guid through the resolver
        /// method below, and the result is cast to the generic form. Later reads return the value
        /// stored in _Guid without another lookup.
        /// </summary>
        public JsonTypeInfo<global::System.Guid> Guid
        {
            get => _Guid ?? (_Guid = (JsonTypeInfo<global::System.Guid>)Options.GetTypeInfo(typeof(global::System.Guid)));
        }

        /// <summary>
        /// Same pattern as the nullable builders. A matching custom converter wins; otherwise the
        /// built-in GuidConverter is used.
        /// </summary>
        private JsonTypeInfo<global::System.Guid> Create_Guid(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Guid>(options, out JsonTypeInfo<global::System.Guid> jsonTypeInfo))
            {
                // Reached only when no converter in options.Converters reports it can convert
                // Guid.
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::System.Guid>(options, JsonMetadataServices.GuidConverter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lazily cached like Guid, but for Guid?, which resolves to its own metadata with its own
        /// converter.
        /// </summary>
        public JsonTypeInfo<global::System.Guid?> NullableGuid
        {
            get => _NullableGuid ?? (_NullableGuid = (JsonTypeInfo<global::System.Guid?>)Options.GetTypeInfo(typeof(global::System.Guid?)));
        }

        /// <summary>
        /// Resolves Guid? separately from Guid. A custom converter registered only for Guid does
        /// not match here through this check, because CanConvert receives typeof(Guid?).
        /// </summary>
        private JsonTypeInfo<global::System.Guid?> Create_NullableGuid(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Guid?>(options, out JsonTypeInfo<global::System.Guid?> jsonTypeInfo))
            {
                // Derives the nullable converter from whatever converter the options resolve for
                // Guid. A custom Guid converter can therefore still shape the non-null values.
                JsonConverter converter = JsonMetadataServices.GetNullableConverter<global::System.Guid>(options);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::System.Guid?>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lazily cached int metadata, stored in _Int32 after the first lookup through Options.
        /// </summary>
        public JsonTypeInfo<int> Int32
        {
            get => _Int32 ?? (_Int32 = (JsonTypeInfo<int>)Options.GetTypeInfo(typeof(int)));
        }

        /// <summary>
        /// Uses Int32Converter unless options.Converters supplies a converter that accepts int.
        /// </summary>
        private JsonTypeInfo<int> Create_Int32(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<int>(options, out JsonTypeInfo<int> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<int>(options, JsonMetadataServices.Int32Converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lazily cached string metadata, stored in _String after the first lookup through Options.
        /// </summary>
        public JsonTypeInfo<string> String
        {
            get => _String ?? (_String = (JsonTypeInfo<string>)Options.GetTypeInfo(typeof(string)));
        }

        /// <summary>
        /// Uses StringConverter unless options.Converters supplies a converter that accepts string.
        /// </summary>
        private JsonTypeInfo<string> Create_String(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<string>(options, out JsonTypeInfo<string> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<string>(options, JsonMetadataServices.StringConverter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Initialized once per instance from s_defaultOptions, and exposed to the base class as
        /// this context's default options.
        /// </summary>
        protected override JsonSerializerOptions GeneratedSerializerOptions { get; } = s_defaultOptions;

        /// <summary>
        /// Returns true together with value metadata built around the first converter in options
        /// that accepts TJsonMetadataType. Otherwise it returns false and sets the out value to
        /// null, and the caller falls back to its built-in converter. For example, if
        /// options.Converters holds a converter whose CanConvert accepts int, Create_Int32 uses it
        /// instead of Int32Converter.
        /// </summary>
        private static bool TryGetTypeInfoForRuntimeCustomConverter<TJsonMetadataType>(JsonSerializerOptions options, out JsonTypeInfo<TJsonMetadataType> jsonTypeInfo)
        {
            // A null result means no registered converter claimed the type.
            JsonConverter converter = GetRuntimeConverterForType(typeof(TJsonMetadataType), options);
            if (converter != null)
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<TJsonMetadataType>(options, converter);
                return true;
            }

            jsonTypeInfo = null;
            return false;
        }

        /// <summary>
        /// Scans options.Converters in list order, so when two converters accept the same type, the
        /// earlier one wins. An empty list returns null.
        /// </summary>
        private static JsonConverter GetRuntimeConverterForType(Type type, JsonSerializerOptions options)
        {
            for (int i = 0; i < options.Converters.Count; i++)
            {
                // Null entries in the list are skipped rather than dereferenced.
                JsonConverter? converter = options.Converters[i];
                if (converter != null && converter.CanConvert(type))
                {
                    // CanConvert was just checked, so validation is switched off to avoid calling
                    // it a second time.
                    return ExpandConverter(type, converter, options, validateCanConvert: false);
                }
            }

            return null;
        }

        /// <summary>
        /// Turns a converter into one that works directly for the given type. By default it first
        /// checks CanConvert and throws InvalidOperationException with both type names when the
        /// check fails.
        /// </summary>
        private static JsonConverter ExpandConverter(Type type, JsonConverter converter, JsonSerializerOptions options, bool validateCanConvert = true)
        {
            if (validateCanConvert && !converter.CanConvert(type))
            {
                throw new InvalidOperationException(string.Format("The converter '{0}' is not compatible with the type '{1}'.", converter.GetType(), type));
            }

            // A factory is not itself a converter for the type. It is asked to produce one, for
            // example a factory accepting several types yields a converter specific to Guid when
            // type is Guid.
            if (converter is JsonConverterFactory factory)
            {
                converter = factory.CreateConverter(type, options);
                // Throws instead of returning, because CreateValueInfo needs a concrete converter
                // and a nested factory would not be expanded again.
                if (converter == null || converter is JsonConverterFactory)
                {
                    throw new InvalidOperationException(string.Format("The converter '{0}' cannot return null or a JsonConverterFactory instance.", factory.GetType()));
                }
            }

            return converter;
        }

        /// <summary>
        /// Looks the type up through Options. TryGetTypeInfo returns null for a type this context
        /// cannot describe, where a throwing lookup would raise an exception.
        /// </summary>
        public override JsonTypeInfo GetTypeInfo(Type type)
        {
            Options.TryGetTypeInfo(type, out JsonTypeInfo? info);
            return info;
        }

        /// <summary>
        /// Resolver entry point used by the options. Each check compares the requested type
        /// exactly, so a subclass or an interface of a listed type falls through to the null at the
        /// end. Only the first match runs, and each call builds fresh metadata with the options
        /// passed in.
        /// </summary>
        JsonTypeInfo? IJsonTypeInfoResolver.GetTypeInfo(Type type, JsonSerializerOptions options)
        {
            // The primitive types used by the data contracts, bool and double, are tested first.
            if (type == typeof(bool))
            {
                return Create_Boolean(options);
            }

            if (type == typeof(double))
            {
                return Create_Double(options);
            }

            // The data-contract types from the Administration namespace follow, then those from
            // Authentication.
            if (type == typeof(global::ElbeRix.Flow.Communication.DC.Administration.AuthenticationFlow))
            {
                return Create_AuthenticationFlow(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.Administration.Branding.SharedTheme))
            {
                return Create_SharedTheme(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty))
            {
                return Create_SharedCustomProperty(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomPropertyScope))
            {
                return Create_SharedCustomPropertyScope(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomPropertyType))
            {
                return Create_SharedCustomPropertyType(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty))
            {
                return Create_SharedCustomUserProperty(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedLanguage))
            {
                return Create_SharedLanguage(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedPublicUserInformation))
            {
                return Create_SharedPublicUserInformation(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedRole))
            {
                return Create_SharedRole(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree))
            {
                return Create_SharedRoleTree(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration))
            {
                return Create_SharedUltimateOpenIdConfiguration(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo))
            {
                return Create_SharedConnectorAuthenticationInfo(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential))
            {
                return Create_SharedExternalCredential(options);
            }

            // The data-contract types in the DC namespace itself follow, in alphabetical order.
            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedAccessLevel))
            {
                return Create_SharedAccessLevel(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedAssemblyVersion))
            {
                return Create_SharedAssemblyVersion(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedClientAuthDefinitionType))
            {
                return Create_SharedClientAuthDefinitionType(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedClientAuthenticationDefinition))
            {
                return Create_SharedClientAuthenticationDefinition(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedExecutionInfo))
            {
                return Create_SharedExecutionInfo(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedExecutionSeed))
            {
                return Create_SharedExecutionSeed(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedExecutionStatus))
            {
                return Create_SharedExecutionStatus(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedInboxConfiguration))
            {
                return Create_SharedInboxConfiguration(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedInboxWorkflowSieve))
            {
                return Create_SharedInboxWorkflowSieve(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedMenuCategory))
            {
                return Create_SharedMenuCategory(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedMenuConfiguration))
            {
                return Create_SharedMenuConfiguration(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedMenuItem))
            {
                return Create_SharedMenuItem(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedMultilanguageString))
            {
                return Create_SharedMultilanguageString(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedServerInfo))
            {
                return Create_SharedServerInfo(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedSession))
            {
                return Create_SharedSession(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedSuitcase))
            {
                return Create_SharedSuitcase(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedSuitcaseInstance))
            {
                return Create_SharedSuitcaseInstance(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedSystemUser))
            {
                return Create_SharedSystemUser(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedTranslation))
            {
                return Create_SharedTranslation(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedUserOptions))
            {
                return Create_SharedUserOptions(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedWorkflowHeader))
            {
                return Create_SharedWorkflowHeader(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SharedWorkflowOutputType))
            {
                return Create_SharedWorkflowOutputType(options);
            }

            if (type == typeof(global::ElbeRix.Flow.Communication.DC.SieveType))
            {
                return Create_SieveType(options);
            }

            // PackedContent lives in the Communication namespace, one level above DC.
            if (type == typeof(global::ElbeRix.Flow.Communication.PackedContent))
            {
                return Create_PackedContent(options);
            }

            // Each dictionary shape is a separate exact match. A Dictionary keyed by Guid whose
            // value is a List of an unlisted element type is not handled here.
            if (type == typeof(global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>))
            {
                return Create_DictionaryGuidListSharedCustomProperty(options);
            }

            if (type == typeof(global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>))
            {
                return Create_DictionaryGuidListSharedCustomUserProperty(options);
            }

            if (type == typeof(global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree>>))
            {
                return Create_DictionaryGuidListSharedRoleTree(options);
            }

            // List types are matched by their exact element type. Element metadata is resolved
            // through the same options when the list is processed.
            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>))
            {
                return Create_ListSharedCustomProperty(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>))
            {
                return Create_ListSharedCustomUserProperty(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedLanguage>))
            {
                return Create_ListSharedLanguage(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedPublicUserInformation>))
            {
                return Create_ListSharedPublicUserInformation(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedRole>))
            {
                return Create_ListSharedRole(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree>))
            {
                return Create_ListSharedRoleTree(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Authentication.SharedConnectorAuthenticationInfo>))
            {
                return Create_ListSharedConnectorAuthenticationInfo(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Authentication.SharedExternalCredential>))
            {
                return Create_ListSharedExternalCredential(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedClientAuthenticationDefinition>))
            {
                return Create_ListSharedClientAuthenticationDefinition(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedExecutionInfo>))
            {
                return Create_ListSharedExecutionInfo(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedExecutionSeed>))
            {
                return Create_ListSharedExecutionSeed(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedInboxWorkflowSieve>))
            {
                return Create_ListSharedInboxWorkflowSieve(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuCategory>))
            {
                return Create_ListSharedMenuCategory(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuConfiguration>))
            {
                return Create_ListSharedMenuConfiguration(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuItem>))
            {
                return Create_ListSharedMenuItem(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcase>))
            {
                return Create_ListSharedSuitcase(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcaseInstance>))
            {
                return Create_ListSharedSuitcaseInstance(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSystemUser>))
            {
                return Create_ListSharedSystemUser(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedTranslation>))
            {
                return Create_ListSharedTranslation(options);
            }

            // Lists of Guid and of string are covered alongside the data-contract lists.
            if (type == typeof(global::System.Collections.Generic.List<global::System.Guid>))
            {
                return Create_ListGuid(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<string>))
            {
                return Create_ListString(options);
            }

            // Date and time types appear both plain and nullable. Each nullable form has its own
            // builder, like Create_NullableDateTimeOffset above.
            if (type == typeof(global::System.DateTime))
            {
                return Create_DateTime(options);
            }

            if (type == typeof(global::System.DateTime?))
            {
                return Create_NullableDateTime(options);
            }

            if (type == typeof(global::System.DateTimeOffset))
            {
                return Create_DateTimeOffset(options);
            }

            if (type == typeof(global::System.DateTimeOffset?))
            {
                return Create_NullableDateTimeOffset(options);
            }

            // Reached when a Guid is requested, including the lookup the Guid property makes
            // through Options.
            if (type == typeof(global::System.Guid))
            {
                return Create_Guid(options);
            }

            if (type == typeof(global::System.Guid?))
            {
                return Create_NullableGuid(options);
            }

            if (type == typeof(int))
            {
                return Create_Int32(options);
            }

            if (type == typeof(string))
            {
                return Create_String(options);
            }

            // Null signals that this context has no metadata for the type, so GetTypeInfo above
            // also yields null for it.
            return null;
        }
    }
}
#pragma warning restore
