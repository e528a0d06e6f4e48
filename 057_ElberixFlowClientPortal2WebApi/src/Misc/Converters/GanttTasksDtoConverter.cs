using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Gantt;

namespace Elberix.Flow.Client.Portal2.Web.Api.Misc.Converters;

public class GanttTasksDtoConverter : JsonConverter<GanttTasksDto>
{
    /// <summary>
    /// Write-only converter: deserializing this type is not supported.
    /// </summary>
    public override GanttTasksDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }

    public override void Write(Utf8JsonWriter writer, GanttTasksDto value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        // Properties come from the runtime type through reflection, so properties of a derived
        // type are written too.
        foreach (var property in value.GetType().GetProperties())
        {
            var valuePropertyValue = property.GetValue(value);
            var typeOfValue = valuePropertyValue?.GetType();
            var propertyName = ToCamelCase(property.Name);

            //If row is supplied, then object holds other properties provided dynamically
            if (valuePropertyValue is RowDto row)
            {
                // A RowDto is flattened into the enclosing object, and its keys become property
                // names as they are, without camel-casing. This check must stay before the
                // enumerable branch, which would otherwise write the row as an array.
                foreach (var (key, value1) in row)
                {
                    var rowPropertyValue = value1;
                    propertyName = key;
                    UseStandardJsonSerializer(writer, rowPropertyValue, propertyName, rowPropertyValue?.GetType(), options);
                }

                //Done processing
                continue;
            }

            //If we are enumerating Rows, then extract values inside the property to avoid "Rows":{} structure - we want {} structure
            if (typeOfValue is {IsGenericType: true} && valuePropertyValue is IEnumerable enumerable)
            {
                // Only generic collections take this branch. Arrays and strings are not generic
                // types, so they go through the standard serializer.
                writer.WriteStartArray(propertyName);

                foreach (var o in enumerable)
                {
                    // Elements are written by their runtime type and without a property name.
                    UseStandardJsonSerializer(writer, o, null, o?.GetType(), options);
                }

                writer.WriteEndArray();

                //Done processing
                continue;
            }

            UseStandardJsonSerializer(writer, valuePropertyValue, propertyName, typeOfValue, options);
        }

        writer.WriteEndObject();
    }

    /// <summary>
    /// A null value has no runtime type, and serializing null as a string writes JSON null.
    /// </summary>
    private void UseStandardJsonSerializer(Utf8JsonWriter writer, object valueToSerialize, string propertyName, Type typeOfValue, JsonSerializerOptions options)
    {
        //Only write a property name when one is supplied (array elements have none)
        if (propertyName is not null)
        {
            writer.WritePropertyName(propertyName);
        }

        //If we don't have a type, then just treat it as a string
        typeOfValue = typeOfValue ?? typeof(string);

        //Call standard serialize method with correct type and value and options
        JsonSerializer.Serialize(writer, valueToSerialize, typeOfValue, options);
    }

    /// <summary>
    /// Lower-cases only the first character, so "StartDate" becomes "startDate". The serializer's
    /// naming policy is not consulted.
    /// </summary>
    public string ToCamelCase(string str)
    {
        if (string.IsNullOrEmpty(str) || str.Length <= 1)
        {
            return str.ToLowerInvariant();
        }
        else
        {
            return char.ToLowerInvariant(str[0]) + str.Substring(1);
        }
    }
}
