/*
 * Supplies System.Text.Json metadata and direct-write handlers for the workflow header, two enums,
 * packed content, and lists and Guid-keyed dictionaries of custom properties, user properties,
 * role trees and languages. Each public property fetches its JsonTypeInfo from Options on first
 * access and caches it in a backing field. Each Create_ method first asks
 * TryGetTypeInfoForRuntimeCustomConverter for metadata. If that fails, it builds object, enum,
 * list or dictionary metadata itself, then stamps this context as the originating resolver.
 * Serialize handlers write a value straight to a Utf8JsonWriter and hand nested objects and lists
 * to the matching handler, so the handlers call one another down the object graph.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents
{
    /// <summary>
    /// Source-generated JSON context for AOT and trimming compatibility.
    /// </summary>
    public partial class JsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Writes a SharedWorkflowHeader as one JSON object whose members appear in the fixed order
        /// of the statements below. Property names come from the PropName_ fields rather than
        /// literals, so a renamed key must change there. Every member is written whatever its
        /// value; nothing here skips nulls or defaults. Reordering the statements reorders the
        /// output keys, which matters only to consumers that compare text rather than parse.
        /// </summary>
        private void SharedWorkflowHeaderSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::ElbeRix.Flow.Communication.DC.SharedWorkflowHeader? value)
        {
            // A null header becomes the JSON literal null instead of an object. The return keeps
            // the writer from opening an object that would never be closed.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Opening the object before any WritePropertyName is required: Utf8JsonWriter rejects
            // a property name written outside an object.
            writer.WriteStartObject();
            writer.WritePropertyName(PropName_SuitcaseVersionIdentifiers);
            // The key is written first and the list handler writes only the value. The list
            // handler also owns the null case, so a null list still yields a key with a null value
            // rather than a missing key.
            ListGuidSerializeHandler(writer, value.SuitcaseVersionIdentifiers);
            // For these string members, a null value is written as the literal null under the key,
            // so a reader always sees the key present.
            writer.WriteString(PropName_Identity, value.Identity);
            writer.WriteString(PropName_Version, value.Version);
            writer.WriteString(PropName_SeedWorkflowVersionOrEmpty, value.SeedWorkflowVersionOrEmpty);
            writer.WriteString(PropName_SeedKeyName, value.SeedKeyName);
            writer.WritePropertyName(PropName_RolesWhichCanStartWorkflow);
            ListStringSerializeHandler(writer, value.RolesWhichCanStartWorkflow);
            // Booleans are written as JSON true or false directly, with no null case, so these
            // four flags are always present with a concrete value.
            writer.WriteBoolean(PropName_HasSwimlanes, value.HasSwimlanes);
            writer.WriteBoolean(PropName_CanBeStartedWithoutParameters, value.CanBeStartedWithoutParameters);
            writer.WriteBoolean(PropName_StartsInOfflineLane, value.StartsInOfflineLane);
            writer.WriteBoolean(PropName_StartsInMachineLane, value.StartsInMachineLane);
            writer.WriteString(PropName_ThemeColor, value.ThemeColor);
            writer.WriteString(PropName_IconIdentifier, value.IconIdentifier);
            writer.WritePropertyName(PropName_Title);
            // Title and Description share one nested handler, so both appear as objects of the
            // same shape under their own keys.
            SharedMultilanguageStringSerializeHandler(writer, value.Title);
            writer.WritePropertyName(PropName_Description);
            SharedMultilanguageStringSerializeHandler(writer, value.Description);
            writer.WriteBoolean(PropName_UseSQLiteTables, value.UseSQLiteTables);
            writer.WriteString(PropName_ApplicationPackageID, value.ApplicationPackageID);
            writer.WritePropertyName(PropName_WorkflowVariablesNameAndType);
            ListStringSerializeHandler(writer, value.WorkflowVariablesNameAndType);
            writer.WritePropertyName(PropName_WorkflowOutputType);
            // The enum has no direct-write handler of its own. It is routed through JsonSerializer
            // with the SharedWorkflowOutputType metadata, so whatever converter that metadata
            // carries decides its JSON form.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.WorkflowOutputType, SharedWorkflowOutputType);
            writer.WritePropertyName(PropName_RunTimeAuthenticationDefinitions);
            // RunTimeAuthenticationDefinitions and SeedAuthenticationDefinitions use the same list
            // handler, so they serialize identically apart from their keys.
            ListSharedClientAuthenticationDefinitionSerializeHandler(writer, value.RunTimeAuthenticationDefinitions);
            writer.WritePropertyName(PropName_SeedAuthenticationDefinitions);
            ListSharedClientAuthenticationDefinitionSerializeHandler(writer, value.SeedAuthenticationDefinitions);
            // Closes the object opened above. Every member write must sit between the start and
            // this end, or the writer produces malformed JSON or throws.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Metadata type info instance for serializing and deserializing values of type
        /// <global type="ElbeRix.Flow.Communication.DC.SharedWorkflowOutputType" />.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SharedWorkflowOutputType> SharedWorkflowOutputType =>
            _SharedWorkflowOutputType ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SharedWorkflowOutputType>)Options.GetTypeInfo(typeof(global::ElbeRix.Flow.Communication.DC.SharedWorkflowOutputType));

        /// <summary>
        /// Builds metadata for the SharedWorkflowOutputType enum used by the header handler. When
        /// no runtime converter is found, it wraps the enum converter obtained from the options in
        /// value metadata. An enum has no properties, so there is no property initializer and no
        /// direct-write handler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SharedWorkflowOutputType> Create_SharedWorkflowOutputType(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When this call succeeds, jsonTypeInfo already holds metadata and the default enum
            // metadata is not built at all.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::ElbeRix.Flow.Communication.DC.SharedWorkflowOutputType>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SharedWorkflowOutputType> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::ElbeRix.Flow.Communication.DC.SharedWorkflowOutputType>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::ElbeRix.Flow.Communication.DC.SharedWorkflowOutputType>(options));
            }
            // Set on both paths, so even metadata produced for a runtime converter records this
            // context as the resolver it came from.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Metadata type info instance for serializing and deserializing values of type
        /// <global type="ElbeRix.Flow.Communication.DC.SieveType" />.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SieveType> SieveType =>
            _SieveType ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SieveType>)Options.GetTypeInfo(typeof(global::ElbeRix.Flow.Communication.DC.SieveType));

        /// <summary>
        /// Follows the same pattern as SharedWorkflowOutputType. SieveType is treated as an enum:
        /// with no runtime converter, its metadata wraps the options' enum converter and carries no
        /// property list.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SieveType> Create_SieveType(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::ElbeRix.Flow.Communication.DC.SieveType>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.DC.SieveType> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::ElbeRix.Flow.Communication.DC.SieveType>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::ElbeRix.Flow.Communication.DC.SieveType>(options));
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Metadata type info instance for serializing and deserializing values of type
        /// <global type="ElbeRix.Flow.Communication.PackedContent" />.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.PackedContent> PackedContent =>
            _PackedContent ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.PackedContent>)Options.GetTypeInfo(typeof(global::ElbeRix.Flow.Communication.PackedContent));

        /// <summary>
        /// Builds object metadata for PackedContent. Two parts must agree: the property list from
        /// PackedContentPropInit, which drives reading and the metadata-based write path, and
        /// PackedContentSerializeHandler, which writes directly.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.PackedContent> Create_PackedContent(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::ElbeRix.Flow.Communication.PackedContent>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::ElbeRix.Flow.Communication.PackedContent> jsonTypeInfo))
            {
                // Only filled in when no runtime converter supplied metadata; otherwise this whole
                // description is skipped.
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::ElbeRix.Flow.Communication.PackedContent>
                {
                    // Deserialization creates the instance through the parameterless constructor
                    // and then assigns Data through the property setter. This works because
                    // ObjectWithParameterizedConstructorCreator is null, so no constructor
                    // arguments are matched.
                    ObjectCreator = static () => new global::ElbeRix.Flow.Communication.PackedContent(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => PackedContentPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = PackedContentSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::ElbeRix.Flow.Communication.PackedContent>(options, objectInfo);
                // Leaves no type-level number-handling override, so number handling falls back to
                // what the options define. PackedContent has no numeric members anyway.
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Describes the one serializable member, Data, as a public, non-virtual string property
        /// read and written through casts of the boxed instance. Called lazily through
        /// PropertyMetadataInitializer rather than when the type info is created.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] PackedContentPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array length must equal the number of property infos filled in below. Adding a
            // member means growing this to 2 and assigning properties[1].
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[1];

            // The generic argument string? must match the property's declared type. A mismatch
            // would make the getter and setter delegates incompatible with the metadata.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::ElbeRix.Flow.Communication.PackedContent),
                Converter = null,
                Getter = static obj => ((global::ElbeRix.Flow.Communication.PackedContent)obj).Data,
                Setter = static (obj, value) => ((global::ElbeRix.Flow.Communication.PackedContent)obj).Data = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Data",
                JsonPropertyName = null
            };

            // Converter is null above, so CreatePropertyInfo takes the string converter from the
            // options.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string?>(options, info0);

            return properties;
        }

        /// <summary>
        /// Writes PackedContent directly. A null instance becomes the literal null; otherwise it
        /// becomes an object with the single Data member, for example {"Data":"abc"}. A null Data
        /// is written as "Data":null.
        /// </summary>
        private void PackedContentSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::ElbeRix.Flow.Communication.PackedContent? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // This is the only member written. Any other public state on PackedContent is absent
            // from the JSON produced here.
            writer.WriteString(PropName_Data, value.Data);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Metadata type info instance for serializing and deserializing values of type
        /// <global type="global::System.Collections.Generic.Dictionary{global::System.Guid, global::System.Collections.Generic.List{global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty}}" />.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>> DictionaryGuidListSharedCustomProperty =>
            _DictionaryGuidListSharedCustomProperty ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>));

        /// <summary>
        /// Builds dictionary metadata mapping Guid keys to lists of SharedCustomProperty.
        /// CreateDictionaryInfo receives the dictionary, key and value types separately, and these
        /// must match the dictionary's own type arguments.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>> Create_DictionaryGuidListSharedCustomProperty(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>> jsonTypeInfo))
            {
                var collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>>
                {
                    // On deserialization an empty dictionary is created and filled entry by entry,
                    // with each value read as a List of SharedCustomProperty.
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>(),
                    SerializeHandler = null
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>, global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            // As with the other Create_ methods, the resolver is stamped whether the metadata came
            // from a runtime converter or from the dictionary description.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Metadata type info instance for serializing and deserializing values of type
        /// <global type="global::System.Collections.Generic.Dictionary{global::System.Guid, global::System.Collections.Generic.List{global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty}}" />.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>> DictionaryGuidListSharedCustomUserProperty =>
            _DictionaryGuidListSharedCustomUserProperty ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>));

        /// <summary>
        /// Built exactly like the SharedCustomProperty dictionary, but the value type is a list of
        /// SharedCustomUserProperty. Keys are Guids, and there is no direct-write handler, so
        /// writing uses the dictionary converter.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>> Create_DictionaryGuidListSharedCustomUserProperty(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>> jsonTypeInfo))
            {
                var collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>>
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>(),
                    SerializeHandler = null
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>, global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Metadata type info instance for serializing and deserializing values of type
        /// <global type="global::System.Collections.Generic.Dictionary{global::System.Guid, global::System.Collections.Generic.List{global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree}}" />.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree>>> DictionaryGuidListSharedRoleTree =>
            _DictionaryGuidListSharedRoleTree ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree>>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree>>));

        /// <summary>
        /// A Guid-to-list-of-SharedRoleTree dictionary described the same way as the two
        /// dictionaries above. An empty dictionary is created for reading, and writing goes through
        /// the dictionary converter because SerializeHandler is null.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree>>> Create_DictionaryGuidListSharedRoleTree(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree>>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree>>> jsonTypeInfo))
            {
                var collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree>>>
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree>>(),
                    SerializeHandler = null
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree>>, global::System.Guid, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree>>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Metadata type info instance for serializing and deserializing values of type
        /// <global type="global::System.Collections.Generic.List{global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty}" />.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>> ListSharedCustomProperty =>
            _ListSharedCustomProperty ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>));

        /// <summary>
        /// List metadata for SharedCustomProperty. Unlike the dictionaries, it supplies a
        /// direct-write handler, so a list can be written straight to the writer element by
        /// element.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>> Create_ListSharedCustomProperty(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>> jsonTypeInfo))
            {
                var collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>>
                {
                    // Deserialization starts from an empty list and appends each element read from
                    // the JSON array.
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>(),
                    SerializeHandler = ListSharedCustomPropertySerializeHandler
                };

                // CreateListInfo takes both the list type and the element type, and the element
                // type must match the list's type argument.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>, global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes a list of SharedCustomProperty as a JSON array. A null list becomes null, an
        /// empty list becomes [], and a list of two items becomes an array of two objects. Each
        /// object is produced by SharedCustomPropertySerializeHandler in list order.
        /// </summary>
        private void ListSharedCustomPropertySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomProperty>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // The array is opened before the loop, so an empty list still produces the brackets
            // and is distinguishable from a null list.
            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                // Elements are passed to the element handler as they are, without a null check
                // here, so how a null element is written is decided by that handler.
                SharedCustomPropertySerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Metadata type info instance for serializing and deserializing values of type
        /// <global type="global::System.Collections.Generic.List{global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty}" />.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>> ListSharedCustomUserProperty =>
            _ListSharedCustomUserProperty ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>));

        /// <summary>
        /// List metadata for SharedCustomUserProperty, built like the SharedCustomProperty list: an
        /// empty list for reading and ListSharedCustomUserPropertySerializeHandler for direct
        /// writes.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>> Create_ListSharedCustomUserProperty(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>> jsonTypeInfo))
            {
                var collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>>
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>(),
                    SerializeHandler = ListSharedCustomUserPropertySerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>, global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Writes the list as a JSON array in index order. For example, a list of three items
        /// yields [a,b,c], with each item written by SharedCustomUserPropertySerializeHandler; a
        /// null list yields null.
        /// </summary>
        private void ListSharedCustomUserPropertySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                SharedCustomUserPropertySerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Metadata type info instance for serializing and deserializing values of type
        /// <global type="global::System.Collections.Generic.List{global::ElbeRix.Flow.Communication.DC.Administration.SharedLanguage}" />.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedLanguage>> ListSharedLanguage =>
            _ListSharedLanguage ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedLanguage>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedLanguage>));

        /// <summary>
        /// List metadata for SharedLanguage. It follows the same shape as the other lists: a
        /// parameterless creator for reading, a direct-write handler for writing, and the resolver
        /// stamped on both paths.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedLanguage>> Create_ListSharedLanguage(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedLanguage>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedLanguage>> jsonTypeInfo))
            {
                var collectionInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedLanguage>>
                {
                    // ListSharedLanguageSerializeHandler is referenced here for direct writes of
                    // the whole list.
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedLanguage>(),
                    SerializeHandler = ListSharedLanguageSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.Administration.SharedLanguage>, global::ElbeRix.Flow.Communication.DC.Administration.SharedLanguage>(options, collectionInfo);
                // No type-level number-handling override is set, as with the other collections, so
                // element number handling follows the options.
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
