/*
 * Supplies System.Text.Json metadata for seven lists of the ElbeRix.Flow.Communication.DC shared
 * types, for lists of Guid and string, and for DateTime and DateTimeOffset with their nullable
 * forms. Each public property caches, in its backing field, the metadata that the context's
 * Options hand back for its type. Each Create_ method takes a JsonSerializerOptions and builds
 * that metadata. It keeps metadata already produced by TryGetTypeInfoForRuntimeCustomConverter, or
 * else builds list or value metadata around a built-in converter. The list serialize handlers
 * write a list as a JSON array and pass each element to the element type's own handler, or write
 * it directly for Guid and string.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents {
	using System.Text.Json.Serialization;

	public partial class JsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
	{
		/// <summary>
		/// Metadata for List&lt;SharedMenuCategory&gt;, fetched once and then reused; later reads
		/// return the cached instance without consulting Options again.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuCategory>> ListSharedMenuCategory
		{
			// The getter asks Options rather than calling Create_ListSharedMenuCategory itself, so
			// whatever resolver chain the options carry decides the instance. The cast assumes
			// that chain answers this type with a JsonTypeInfo of exactly this generic type;
			// otherwise it throws InvalidCastException.
			get => _ListSharedMenuCategory ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuCategory>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuCategory>));
		}

		/// <summary>
		/// Builds the list metadata for the given options, and every Create_ list method below
		/// follows these same steps. The result is stamped with this context as its origin on both
		/// paths, whether it came from the helper or was built here.
		/// </summary>
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuCategory>> Create_ListSharedMenuCategory(global::System.Text.Json.JsonSerializerOptions options)
		{
			// When the helper returns true, its jsonTypeInfo is used unchanged and none of the
			// list setup below runs. When it returns false, jsonTypeInfo is reassigned by
			// CreateListInfo before anything reads it.
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuCategory>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuCategory>> jsonTypeInfo))
			{
				// ObjectCreator gives the deserializer an empty list to fill. SerializeHandler is
				// a direct writer that the library can use instead of the general list converter
				// when writing.
				global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuCategory>> objectInfo = new()
				{
					ObjectCreator = static () => new global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuCategory>(),
    				SerializeHandler = ListSharedMenuCategorySerializeHandler
				};

				// Pairs the list type with its element type, so elements are read and written
				// through the metadata resolved for SharedMenuCategory.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuCategory>, global::ElbeRix.Flow.Communication.DC.SharedMenuCategory>(options, objectInfo);
				// Null here means no per-type override, so the NumberHandling set on the options
				// applies.
				jsonTypeInfo.NumberHandling = null;
			}
			// Records this context as the resolver that produced the metadata, which the library
			// consults when deciding whether SerializeHandler may be used with these options.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}
		/// <summary>
		/// Writes a whole list in one pass. A null list becomes JSON null, an empty list becomes
		/// [], and a list of three categories becomes an array of three objects in list order.
		/// </summary>
		private void ListSharedMenuCategorySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuCategory> value)
		{
			// The null check must come first, because value.Count below would throw on a null
			// list.
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStartArray();
			// Walks by index from 0 to Count - 1, so elements come out in the same order as in the
			// list.
			for (int i = 0; i < value.Count; i++)
			{
				// Each element is handed to the SharedMenuCategory handler, so the shape of the
				// objects, and how a null entry is written, is decided there rather than here.
				SharedMenuCategorySerializeHandler(writer, value[i]);
			}

			// Closes the array opened above; skipping it would leave the writer with an
			// unterminated array.
			writer.WriteEndArray();
		}
		/// <summary>
		/// Cached metadata for List&lt;SharedMenuConfiguration&gt;, resolved through Options on the
		/// first read just like ListSharedMenuCategory.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuConfiguration>> ListSharedMenuConfiguration
		{
			get => _ListSharedMenuConfiguration ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuConfiguration>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuConfiguration>));
		}

		/// <summary>
		/// Same construction as Create_ListSharedMenuCategory, with SharedMenuConfiguration as the
		/// element type.
		/// </summary>
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuConfiguration>> Create_ListSharedMenuConfiguration(global::System.Text.Json.JsonSerializerOptions options)
		{
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuConfiguration>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuConfiguration>> jsonTypeInfo))
			{
				global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuConfiguration>> objectInfo = new()
				{
					ObjectCreator = static () => new global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuConfiguration>(),
    				SerializeHandler = ListSharedMenuConfigurationSerializeHandler
				};

				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuConfiguration>, global::ElbeRix.Flow.Communication.DC.SharedMenuConfiguration>(options, objectInfo);
				jsonTypeInfo.NumberHandling = null;
			}
			// Set on both the helper path and the built path, so the origin is recorded either
			// way.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}
		/// <summary>
		/// Null list gives JSON null, and otherwise an array with each element written by
		/// SharedMenuConfigurationSerializeHandler.
		/// </summary>
		private void ListSharedMenuConfigurationSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuConfiguration> value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStartArray();
			for (int i = 0; i < value.Count; i++)
			{
				SharedMenuConfigurationSerializeHandler(writer, value[i]);
			}

			writer.WriteEndArray();
		}
		/// <summary>
		/// Cached metadata for List&lt;SharedMenuItem&gt;, resolved through Options on the first
		/// read.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuItem>> ListSharedMenuItem
		{
			get => _ListSharedMenuItem ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuItem>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuItem>));
		}

		/// <summary>
		/// Builds List&lt;SharedMenuItem&gt; metadata, unless the runtime helper already produced
		/// it.
		/// </summary>
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuItem>> Create_ListSharedMenuItem(global::System.Text.Json.JsonSerializerOptions options)
		{
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuItem>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuItem>> jsonTypeInfo))
			{
				global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuItem>> objectInfo = new()
				{
					ObjectCreator = static () => new global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuItem>(),
    				SerializeHandler = ListSharedMenuItemSerializeHandler
				};

				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuItem>, global::ElbeRix.Flow.Communication.DC.SharedMenuItem>(options, objectInfo);
				jsonTypeInfo.NumberHandling = null;
			}
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}
		/// <summary>
		/// Writes JSON null for a null list, or an array in list order.
		/// </summary>
		private void ListSharedMenuItemSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedMenuItem> value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStartArray();
			for (int i = 0; i < value.Count; i++)
			{
				// Element output, null entries included, is decided by
				// SharedMenuItemSerializeHandler.
				SharedMenuItemSerializeHandler(writer, value[i]);
			}

			writer.WriteEndArray();
		}
		/// <summary>
		/// Cached metadata for List&lt;SharedSuitcase&gt;, resolved through Options on the first
		/// read.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcase>> ListSharedSuitcase
		{
			get => _ListSharedSuitcase ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcase>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcase>));
		}

		/// <summary>
		/// Builds List&lt;SharedSuitcase&gt; metadata with an empty-list creator and
		/// ListSharedSuitcaseSerializeHandler as its writer.
		/// </summary>
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcase>> Create_ListSharedSuitcase(global::System.Text.Json.JsonSerializerOptions options)
		{
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcase>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcase>> jsonTypeInfo))
			{
				global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcase>> objectInfo = new()
				{
					ObjectCreator = static () => new global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcase>(),
    				SerializeHandler = ListSharedSuitcaseSerializeHandler
				};

				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcase>, global::ElbeRix.Flow.Communication.DC.SharedSuitcase>(options, objectInfo);
				jsonTypeInfo.NumberHandling = null;
			}
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}
		/// <summary>
		/// Writes JSON null for a null list, or an array whose entries come from
		/// SharedSuitcaseSerializeHandler.
		/// </summary>
		private void ListSharedSuitcaseSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcase> value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStartArray();
			for (int i = 0; i < value.Count; i++)
			{
				SharedSuitcaseSerializeHandler(writer, value[i]);
			}

			writer.WriteEndArray();
		}
		/// <summary>
		/// Cached metadata for List&lt;SharedSuitcaseInstance&gt;, resolved through Options on the
		/// first read.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcaseInstance>> ListSharedSuitcaseInstance
		{
			get => _ListSharedSuitcaseInstance ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcaseInstance>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcaseInstance>));
		}

		/// <summary>
		/// Builds List&lt;SharedSuitcaseInstance&gt; metadata and marks this context as its origin.
		/// </summary>
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcaseInstance>> Create_ListSharedSuitcaseInstance(global::System.Text.Json.JsonSerializerOptions options)
		{
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcaseInstance>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcaseInstance>> jsonTypeInfo))
			{
				global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcaseInstance>> objectInfo = new()
				{
					ObjectCreator = static () => new global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcaseInstance>(),
    				SerializeHandler = ListSharedSuitcaseInstanceSerializeHandler
				};

				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcaseInstance>, global::ElbeRix.Flow.Communication.DC.SharedSuitcaseInstance>(options, objectInfo);
				jsonTypeInfo.NumberHandling = null;
			}
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}
		/// <summary>
		/// Writes JSON null for a null list; a list of two instances becomes a two-entry array,
		/// each entry written by SharedSuitcaseInstanceSerializeHandler.
		/// </summary>
		private void ListSharedSuitcaseInstanceSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSuitcaseInstance> value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStartArray();
			for (int i = 0; i < value.Count; i++)
			{
				SharedSuitcaseInstanceSerializeHandler(writer, value[i]);
			}

			writer.WriteEndArray();
		}
		/// <summary>
		/// Cached metadata for List&lt;SharedSystemUser&gt;, resolved through Options on the first
		/// read.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSystemUser>> ListSharedSystemUser
		{
			get => _ListSharedSystemUser ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSystemUser>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSystemUser>));
		}

		/// <summary>
		/// Builds List&lt;SharedSystemUser&gt; metadata with number handling left to the options.
		/// </summary>
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSystemUser>> Create_ListSharedSystemUser(global::System.Text.Json.JsonSerializerOptions options)
		{
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSystemUser>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSystemUser>> jsonTypeInfo))
			{
				global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSystemUser>> objectInfo = new()
				{
					ObjectCreator = static () => new global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSystemUser>(),
    				SerializeHandler = ListSharedSystemUserSerializeHandler
				};

				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSystemUser>, global::ElbeRix.Flow.Communication.DC.SharedSystemUser>(options, objectInfo);
				jsonTypeInfo.NumberHandling = null;
			}
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}
		/// <summary>
		/// Writes JSON null for a null list, or an array of entries produced by
		/// SharedSystemUserSerializeHandler in list order.
		/// </summary>
		private void ListSharedSystemUserSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedSystemUser> value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStartArray();
			for (int i = 0; i < value.Count; i++)
			{
				SharedSystemUserSerializeHandler(writer, value[i]);
			}

			writer.WriteEndArray();
		}
		/// <summary>
		/// Cached metadata for List&lt;SharedTranslation&gt;, resolved through Options on the first
		/// read.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedTranslation>> ListSharedTranslation
		{
			get => _ListSharedTranslation ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedTranslation>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedTranslation>));
		}

		/// <summary>
		/// Builds List&lt;SharedTranslation&gt; metadata with an empty-list creator and a direct
		/// writer.
		/// </summary>
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedTranslation>> Create_ListSharedTranslation(global::System.Text.Json.JsonSerializerOptions options)
		{
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedTranslation>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedTranslation>> jsonTypeInfo))
			{
				global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedTranslation>> objectInfo = new()
				{
					ObjectCreator = static () => new global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedTranslation>(),
    				SerializeHandler = ListSharedTranslationSerializeHandler
				};

				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedTranslation>, global::ElbeRix.Flow.Communication.DC.SharedTranslation>(options, objectInfo);
				jsonTypeInfo.NumberHandling = null;
			}
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}
		/// <summary>
		/// Writes JSON null for a null list, or an array of entries produced by
		/// SharedTranslationSerializeHandler in list order.
		/// </summary>
		private void ListSharedTranslationSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::ElbeRix.Flow.Communication.DC.SharedTranslation> value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStartArray();
			for (int i = 0; i < value.Count; i++)
			{
				SharedTranslationSerializeHandler(writer, value[i]);
			}

			writer.WriteEndArray();
		}

		/// <summary>
		/// Cached metadata for List&lt;Guid&gt;, resolved through Options on the first read.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::System.Guid>> ListGuid
		{
			get => _ListGuid ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::System.Guid>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::System.Guid>));
		}

		/// <summary>
		/// Same list construction as the shared types, with Guid as the element type.
		/// </summary>
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::System.Guid>> Create_ListGuid(global::System.Text.Json.JsonSerializerOptions options)
		{
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::System.Guid>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::System.Guid>> jsonTypeInfo))
			{
				global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::System.Guid>> objectInfo = new()
				{
					ObjectCreator = static () => new global::System.Collections.Generic.List<global::System.Guid>(),
    				SerializeHandler = ListGuidSerializeHandler
				};

				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::System.Guid>, global::System.Guid>(options, objectInfo);
				jsonTypeInfo.NumberHandling = null;
			}
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}
		/// <summary>
		/// Unlike the shared-type lists, elements are written here directly, not through another
		/// handler.
		/// </summary>
		private void ListGuidSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::System.Guid> value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStartArray();
			for (int i = 0; i < value.Count; i++)
			{
				// Guid is a value type, so no element can be null and no null check is needed.
				// Each one is written as a quoted string in the hyphenated 8-4-4-4-12 hexadecimal
				// form, 36 characters long.
				writer.WriteStringValue(value[i]);
			}

			writer.WriteEndArray();
		}

		/// <summary>
		/// Cached metadata for List&lt;string&gt;, resolved through Options on the first read.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>> ListString
		{
			get => _ListString ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<string>));
		}

		/// <summary>
		/// Builds List&lt;string&gt; metadata whose writer handles null entries itself.
		/// </summary>
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>> Create_ListString(global::System.Text.Json.JsonSerializerOptions options)
		{
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<string>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<string>> jsonTypeInfo))
			{
				global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<string>> objectInfo = new()
				{
					ObjectCreator = static () => new global::System.Collections.Generic.List<string>(),
    				SerializeHandler = ListStringSerializeHandler
				};

				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<string>, string>(options, objectInfo);
				jsonTypeInfo.NumberHandling = null;
			}
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}
		/// <summary>
		/// A null list gives JSON null. Otherwise the strings are written in order, so a list
		/// holding "a", null and "b" becomes ["a",null,"b"].
		/// </summary>
		private void ListStringSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<string> value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			writer.WriteStartArray();
			for (int i = 0; i < value.Count; i++)
			{
				// Strings can be null, and a null entry is written as JSON null.
				if (value[i] == null)
				{
					writer.WriteNullValue();
				}
				else
				{
					// The writer quotes the text and escapes characters such as quotes and control
					// characters.
					writer.WriteStringValue(value[i]);
				}
			}

			writer.WriteEndArray();
		}

		/// <summary>
		/// Cached metadata for DateTime, resolved through Options on the first read.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime> DateTime
		{
			get => _DateTime ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime>)Options.GetTypeInfo(typeof(global::System.DateTime));
		}

		/// <summary>
		/// DateTime is written as a single value, so no creator or serialize handler is involved,
		/// only a converter.
		/// </summary>
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime> Create_DateTime(global::System.Text.Json.JsonSerializerOptions options)
		{
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.DateTime>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime> jsonTypeInfo))
			{
				// Uses the library's built-in DateTime converter, which writes and reads ISO 8601
				// text.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.DateTime>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.DateTimeConverter);
			}
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		/// <summary>
		/// Cached metadata for DateTime?, resolved through Options on the first read.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime?> NullableDateTime
		{
			get => _NullableDateTime ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime?>)Options.GetTypeInfo(typeof(global::System.DateTime?));
		}

		/// <summary>
		/// Builds DateTime? metadata by wrapping a DateTime converter in a nullable converter.
		/// </summary>
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime?> Create_NullableDateTime(global::System.Text.Json.JsonSerializerOptions options)
		{
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.DateTime?>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime?> jsonTypeInfo))
			{
				// The inner DateTime converter is resolved through the options, and the wrapper
				// maps JSON null to a null value; any other token is passed to that inner
				// converter.
				global::System.Text.Json.Serialization.JsonConverter converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<global::System.DateTime>(options);
				// Value metadata around the wrapped converter, so no ObjectCreator or
				// SerializeHandler is set.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.DateTime?>(options, converter);
			}
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		/// <summary>
		/// Cached metadata for DateTimeOffset, resolved through Options on the first read.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTimeOffset> DateTimeOffset
		{
			get => _DateTimeOffset ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTimeOffset>)Options.GetTypeInfo(typeof(global::System.DateTimeOffset));
		}

		/// <summary>
		/// Builds DateTimeOffset metadata on the same pattern as Create_DateTime.
		/// </summary>
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTimeOffset> Create_DateTimeOffset(global::System.Text.Json.JsonSerializerOptions options)
		{
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.DateTimeOffset>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTimeOffset> jsonTypeInfo))
			{
				// The built-in DateTimeOffset converter keeps the UTC offset in the ISO 8601 text
				// it writes.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.DateTimeOffset>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.DateTimeOffsetConverter);
			}
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		/// <summary>
		/// Cached metadata for DateTimeOffset?, resolved through Options on the first read; a null
		/// value is written as JSON null.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTimeOffset?> NullableDateTimeOffset
		{
			get => _NullableDateTimeOffset ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTimeOffset?>)Options.GetTypeInfo(typeof(global::System.DateTimeOffset?));
		}
	}
}
