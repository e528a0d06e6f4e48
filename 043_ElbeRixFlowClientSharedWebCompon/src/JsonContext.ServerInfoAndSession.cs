/*
 * Describes the JSON shape of two server data contracts to System.Text.Json, for serializing the
 * server-information record and the session record. For the server-information record, a property
 * table builds sixteen entries, each with a typed getter and setter. These entries are what the
 * serializer uses to read and write the object through metadata. A separate handler writes the
 * same sixteen properties straight to a Utf8JsonWriter in the same order. For the session record,
 * an accessor caches the type info it gets from the context's options. When no converter is
 * registered at run time, a factory builds that type info from a parameterless constructor, the
 * session property table and the session write handler.
 */
#nullable enable
#pragma warning disable CS8618

using System;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Authentication;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration.Management;
using System.Collections.Concurrent;
using System.Text.Json;
using System.CodeDom.Compiler;
namespace ElbeRix.Flow.Client.SharedWebComponents
{
    public partial class JsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
            /// <summary>
            /// Builds the metadata for every serializable property of SharedServerInfo, for the
            /// given options. The metadata object receives this method as a deferred initializer,
            /// so the work happens only when the serializer first needs the property list, not when
            /// the type info is created. Each entry's PropertyName is also the JSON key, because
            /// JsonPropertyName is null and no rename attribute applies. Each entry's Converter is
            /// null, so the converter for its type comes from the options. The order of the array
            /// is the order used for metadata-based writing.
            /// </summary>
            private static JsonPropertyInfo[] SharedServerInfoPropInit(JsonSerializerOptions options)
            {
                // The size is fixed at sixteen, one slot per property filled below. Adding or
                // removing a property means changing this count and keeping every index in step,
                // or the array will hold a null slot or throw an index error.
                var properties = new JsonPropertyInfo[16];
                
                // The four int version parts come first, at indices 0 to 3. Each getter and setter
                // casts the boxed object back to SharedServerInfo, so they only work on instances
                // of that exact type or a subclass of it.
                var info0 = new JsonPropertyInfoValues<int>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<int>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).VersionFirstPosition,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).VersionFirstPosition = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "VersionFirstPosition",
                    JsonPropertyName = null
                };
                // CreatePropertyInfo binds the values to these options. Options that change naming
                // or number handling therefore affect this property, unless the entry overrides
                // them itself.
                properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
                
                var info1 = new JsonPropertyInfoValues<int>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<int>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).VersionSecondPosition,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).VersionSecondPosition = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "VersionSecondPosition",
                    JsonPropertyName = null
                };
                properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
                
                var info2 = new JsonPropertyInfoValues<int>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<int>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).VersionThirdPosition,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).VersionThirdPosition = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "VersionThirdPosition",
                    JsonPropertyName = null
                };
                properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
                
                var info3 = new JsonPropertyInfoValues<int>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<int>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).VersionFourthPosition,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).VersionFourthPosition = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "VersionFourthPosition",
                    JsonPropertyName = null
                };
                properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);
                
                // Strings use the default string converter from the options. A null
                // InstallationName is accepted here, because the project sets the nullable warning
                // for uninitialized members to be ignored for this class.
                var info4 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<string>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).InstallationName,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).InstallationName = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "InstallationName",
                    JsonPropertyName = null
                };
                properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);
                
                // A nested contract object. Its own type info is resolved through the options, not
                // declared inline, so it has to be registered in the same context for the property
                // to serialize.
                var info5 = new JsonPropertyInfoValues<ElbeRix.Flow.Communication.DC.SharedAssemblyVersion>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<ElbeRix.Flow.Communication.DC.SharedAssemblyVersion>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).NcAssemblyVersion,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).NcAssemblyVersion = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "NcAssemblyVersion",
                    JsonPropertyName = null
                };
                properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);
                
                // Two string endpoints follow, at indices 6 and 7. They are handled exactly like
                // the other strings: no converter, no ignore condition, and written as null when
                // unset.
                var info6 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<string>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).ServerAddress,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).ServerAddress = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "ServerAddress",
                    JsonPropertyName = null
                };
                properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);
                
                var info7 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<string>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).WebAuthenticatorAddress,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).WebAuthenticatorAddress = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "WebAuthenticatorAddress",
                    JsonPropertyName = null
                };
                properties[7] = JsonMetadataServices.CreatePropertyInfo(options, info7);
                
                // The one collection property. Its element type must also have metadata in this
                // context. Because the property has a setter, deserialization can replace the
                // whole list instead of adding to an existing instance.
                var info8 = new JsonPropertyInfoValues<System.Collections.Generic.List<ElbeRix.Flow.Communication.DC.Administration.SharedLanguage>>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<System.Collections.Generic.List<ElbeRix.Flow.Communication.DC.Administration.SharedLanguage>>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).Languages,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).Languages = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "Languages",
                    JsonPropertyName = null
                };
                properties[8] = JsonMetadataServices.CreatePropertyInfo(options, info8);
                
                // Indices 9 to 13 are five more plain string properties, with the same default
                // settings as InstallationName.
                var info9 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<string>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).HelpLink,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).HelpLink = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "HelpLink",
                    JsonPropertyName = null
                };
                properties[9] = JsonMetadataServices.CreatePropertyInfo(options, info9);
                
                var info10 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<string>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).HelpLinkDescription,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).HelpLinkDescription = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "HelpLinkDescription",
                    JsonPropertyName = null
                };
                properties[10] = JsonMetadataServices.CreatePropertyInfo(options, info10);
                
                var info11 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<string>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).HelpEmailAddress,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).HelpEmailAddress = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "HelpEmailAddress",
                    JsonPropertyName = null
                };
                properties[11] = JsonMetadataServices.CreatePropertyInfo(options, info11);
                
                var info12 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<string>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).AzureClientId,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).AzureClientId = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "AzureClientId",
                    JsonPropertyName = null
                };
                properties[12] = JsonMetadataServices.CreatePropertyInfo(options, info12);
                
                var info13 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<string>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).AzureTenant,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).AzureTenant = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "AzureTenant",
                    JsonPropertyName = null
                };
                properties[13] = JsonMetadataServices.CreatePropertyInfo(options, info13);
                
                // The only bool property, at index 14. Default NumberHandling does not apply to
                // booleans; it is written as a JSON true or false literal.
                var info14 = new JsonPropertyInfoValues<bool>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<bool>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).AzureIncludeDomain,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).AzureIncludeDomain = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "AzureIncludeDomain",
                    JsonPropertyName = null
                };
                properties[14] = JsonMetadataServices.CreatePropertyInfo(options, info14);
                
                // The last entry, at index 15, is a second nested contract object. Like the
                // assembly version at index 5, it depends on type info for its own type from these
                // options.
                var info15 = new JsonPropertyInfoValues<ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(ElbeRix.Flow.Communication.DC.SharedServerInfo),
                    Converter = null as JsonConverter<ElbeRix.Flow.Communication.DC.Administration.SharedUltimateOpenIdConfiguration>, 
                    
                    Getter = static (obj) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).OpenIdConfiguration,
                    Setter = static (obj, value) => ((ElbeRix.Flow.Communication.DC.SharedServerInfo)obj).OpenIdConfiguration = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "OpenIdConfiguration",
                    JsonPropertyName = null
                };
                // This assignment fills the final slot, so all sixteen indices from 0 to 15 now
                // hold a value before the array is returned.
                properties[15] = JsonMetadataServices.CreatePropertyInfo(options, info15);
                
                // The caller takes ownership of this array. A new array is built on each call,
                // which happens when the owning metadata first initializes its properties.
                return properties;
            }


        /// <summary>
        /// Writes SharedServerInfo directly, without the per-property metadata. It emits the same
        /// sixteen keys in the same order as the property table. The two routes have to stay in
        /// step: a property added to only one of them would make the output depend on which route
        /// the serializer uses.
        /// </summary>
        private void SharedServerInfoSerializeHandler(Utf8JsonWriter writer, ElbeRix.Flow.Communication.DC.SharedServerInfo? value)
        {
            // A null root or nested value becomes the JSON literal null, not an empty object.
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else
            {
                // The four version ints are written first as JSON numbers. With parts 1, 2, 3 and
                // 4, the output starts like
                // {"VersionFirstPosition":1,"VersionSecondPosition":2,...}.
                writer.WriteStartObject();
                writer.WriteNumber(PropName_VersionFirstPosition, value.VersionFirstPosition);
                writer.WriteNumber(PropName_VersionSecondPosition, value.VersionSecondPosition);
                writer.WriteNumber(PropName_VersionThirdPosition, value.VersionThirdPosition);
                writer.WriteNumber(PropName_VersionFourthPosition, value.VersionFourthPosition);
                // For a string property that holds null, WriteString writes a JSON null under the
                // key, so the key is always present.
                writer.WriteString(PropName_InstallationName, value.InstallationName);
                // For nested values, the property name is written on its own first. The handler
                // called next then writes only the value in that position, whether that is an
                // object, an array or null.
                writer.WritePropertyName(PropName_NcAssemblyVersion);
                SharedAssemblyVersionSerializeHandler(writer, value.NcAssemblyVersion);
                writer.WriteString(PropName_ServerAddress, value.ServerAddress);
                writer.WriteString(PropName_WebAuthenticatorAddress, value.WebAuthenticatorAddress);
                // Hands the list to its dedicated handler, using the same name-then-value order as
                // the assembly version above.
                writer.WritePropertyName(PropName_Languages);
                ListSharedLanguageSerializeHandler(writer, value.Languages);
                // Five string properties follow in metadata order, indices 9 to 13. Each is
                // written inline with its cached name.
                writer.WriteString(PropName_HelpLink, value.HelpLink);
                writer.WriteString(PropName_HelpLinkDescription, value.HelpLinkDescription);
                writer.WriteString(PropName_HelpEmailAddress, value.HelpEmailAddress);
                writer.WriteString(PropName_AzureClientId, value.AzureClientId);
                writer.WriteString(PropName_AzureTenant, value.AzureTenant);
                // Written as a true or false literal, matching index 14 in the property table.
                writer.WriteBoolean(PropName_AzureIncludeDomain, value.AzureIncludeDomain);
                // The final nested object uses the same name-then-value order as the assembly
                // version and the language list.
                writer.WritePropertyName(PropName_OpenIdConfiguration);
                SharedUltimateOpenIdConfigurationSerializeHandler(writer, value.OpenIdConfiguration);
                // Closes the object opened above. Any exception thrown by a nested handler leaves
                // the writer partway through an object.
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Type info for SharedSession, cached per context instance. The first read resolves it
        /// through Options and stores it. Later reads return the stored instance, so every caller
        /// of this context gets the same metadata.
        /// </summary>
        public JsonTypeInfo<ElbeRix.Flow.Communication.DC.SharedSession> SharedSession
        {
            // Resolving through Options.GetTypeInfo rather than calling Create_SharedSession
            // directly keeps the options' resolver chain and caching involved. The cast assumes
            // the resolved info has the generic type for SharedSession.
            get => _SharedSession ??= (JsonTypeInfo<ElbeRix.Flow.Communication.DC.SharedSession>)Options.GetTypeInfo(typeof(ElbeRix.Flow.Communication.DC.SharedSession));
        }

        /// <summary>
        /// Produces the type info that the options resolve for SharedSession. A run-time converter
        /// takes priority. Otherwise the object metadata is built here, with the property list and
        /// the fast write handler.
        /// </summary>
        private JsonTypeInfo<ElbeRix.Flow.Communication.DC.SharedSession> Create_SharedSession(JsonSerializerOptions options)
        {
            // If the options carry a converter for SharedSession, that converter's type info is
            // used unchanged, and the object description below is skipped.
            if (!TryGetTypeInfoForRuntimeCustomConverter<ElbeRix.Flow.Communication.DC.SharedSession>(options, out JsonTypeInfo<ElbeRix.Flow.Communication.DC.SharedSession> jsonTypeInfo))
            {
                // Describes how to build and fill a session. It is created through the public
                // parameterless constructor, with no parameterized constructor. Its properties
                // come from SharedSessionPropInit when first needed, and
                // SharedSessionSerializeHandler is its direct write path.
                var objectInfo = new JsonObjectInfoValues<ElbeRix.Flow.Communication.DC.SharedSession>
                {
                    ObjectCreator = static () => new ElbeRix.Flow.Communication.DC.SharedSession(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SharedSessionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = SharedSessionSerializeHandler
                };

                // Turns the description into type info tied to these options. Property metadata is
                // still not built at this point, because the initializer above is deferred.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<ElbeRix.Flow.Communication.DC.SharedSession>(options, objectInfo);
                // Null means no number-handling override for this type, so the setting from the
                // options applies.
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks this context as the resolver that produced the info, for both the converter
            // route and the object route, so the options can tell where the metadata came from.
            jsonTypeInfo.OriginatingResolver = this;
            // Returns the info. Through the SharedSession accessor above, it is cached for later
            // reads.
            return jsonTypeInfo;
        }
    }
}
