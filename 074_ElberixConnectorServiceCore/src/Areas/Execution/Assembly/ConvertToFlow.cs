/*
 * Turns a .NET value into a JSON token, guided by an OutputParameter tree that names the members
 * to keep, marks outputs as omitted and limits table rows. ConvertToTrinket decides by the
 * declared type. Nulls, simple values, enums and OData dates become scalars. Streams are copied
 * into the caller's binaryData dictionary and replaced by a reference string. Enumerables go
 * through TableTrinketOfElementType to a JArray, and other classes and structs become JObjects.
 * The table helpers pick a row shape from the element type and call ConvertToTrinket again for
 * complex elements, so one binaryData dictionary fills up across the whole recursive conversion.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using Elberix.Connector.Service.Core.Areas.Execution.Assembly.Model;

namespace Elberix.Connector.Service.Core.Areas.Execution.Assembly {
    public class ConvertToFlow {
        /// <summary>
        /// Marker string returned, instead of an empty string, for a null value whose description
        /// is a Record.
        /// </summary>
        public const string NilRecordIdentifier = "nil_7FA4A61F-1F14-4086-A33F-8F6ED0042F30";

        /// <summary>
        /// typeof(Enum) matches only the abstract Enum type itself, so concrete enum types are
        /// caught by the IsEnum check further down; other primitive types not listed here, such as
        /// sbyte or ushort, pass through IsPrimitive.
        /// </summary>
        static readonly Type[] simpleTypes = new[] {
            typeof(void),
            typeof(bool),
            typeof(byte), typeof(Int16), typeof(Int32), typeof(Int64),
            typeof(decimal), typeof(float), typeof(double),
            typeof(char),
            typeof(string),
            typeof(Guid),
            typeof(DateTime), typeof(DateTimeOffset),
            typeof(Enum),
        };

        /// <summary>
        /// type is the declared type used to pick a branch, outputDescription is the matching node
        /// of the description tree, and binaryData is mutated whenever a stream is met.
        /// </summary>
        public static JToken ConvertToTrinket(Type type, object value, OutputParameter outputDescription, Dictionary<Guid, byte[]> binaryData, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public) {
            // Nulls are settled before type is read: a null Record becomes the marker string, a
            // null Table becomes [], and any other null becomes "".
            if (value == null && outputDescription.VariableType == VariableType.Record) {
                return JToken.FromObject(NilRecordIdentifier);
            }

            if (value == null && outputDescription.VariableType == VariableType.Table) {
                return new JArray();
            }

            if (value == null) {
                return JToken.FromObject("");
            }

            if (outputDescription == null) {
                return null;
            }

            // Omitted outputs give a null token; the object branch below already filters omitted
            // children, so this mainly matters for top-level and per-row calls.
            if (outputDescription.Omitted) {
                return null;
            }

            // Simple values serialize directly, for example an Int32 42 becomes the JSON number
            // 42.
            if (simpleTypes.Contains(type) || type.IsPrimitive) {
                if (outputDescription.Omitted) {
                    return null;
                }

                return JToken.FromObject(value);
            }

            // JObject and plain object values are flattened to their ToString text, so a JObject
            // arrives as a JSON string holding its serialized form, not as a nested object.
            if (type.FullName == "Newtonsoft.Json.Linq.JObject" || type == typeof(object)) {
                if (outputDescription.Omitted) {
                    return null;
                }
                return JToken.FromObject(value.ToString());
            }

            // Enums and nullable enums become their name text, for example DayOfWeek.Monday
            // becomes "Monday"; a value with no named member gives its number as text.
            if (type.IsEnum || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>) && type.GetGenericArguments()[0].IsEnum)) {
                if (outputDescription.Omitted) {
                    return null;
                }
                return JToken.FromObject(value.ToString() ?? string.Empty);
            }

            // The stream is read from its current position to its end, and the bytes are stored
            // under a new Guid; the JSON carries only "$binary:" followed by that Guid.
            if (value is Stream binaryValue) {
                var id = Guid.NewGuid();
                using (var memoryStream = new MemoryStream()) {
                    binaryValue.CopyTo(memoryStream);
                    binaryData.Add(id, memoryStream.ToArray());
                }

                if (outputDescription.Omitted) {
                    return null;
                }

                return JToken.FromObject($"$binary:{id}");
            }

            if (type.GetInterface(typeof(IEnumerable<>).Name) != null && type != typeof(string)) {
                // GetInterface is given the open generic name IEnumerable`1, so for List<Customer>
                // the element type is Customer, and for Dictionary<string,int> it is
                // KeyValuePair<string,int>.
                var innerType = type.GetInterface(typeof(IEnumerable<>).Name)!.GetGenericArguments()[0];
                return TableTrinketOfElementType(value, outputDescription, innerType, binaryData);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)) {
                // generic type IEnumerable<T> where T is the innerType
                var innerType = type.GetGenericArguments()[0];
                // Reached when the declared type is IEnumerable<T> itself, because an interface
                // type does not list itself among its own interfaces, so the check above misses
                // it.
                return TableTrinketOfElementType(value, outputDescription, innerType, binaryData);
            }
            else if (type.FullName == "Microsoft.OData.Edm.Date" || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>) && Nullable.GetUnderlyingType(type)?.FullName == "Microsoft.OData.Edm.Date")) {
                // OData Edm Date and TimeOfDay values, plain or nullable, are written as their
                // ToString text.
                return JToken.FromObject(value?.ToString() ?? string.Empty);
            }
            else if (type.FullName == "Microsoft.OData.Edm.TimeOfDay" || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>) && Nullable.GetUnderlyingType(type)?.FullName == "Microsoft.OData.Edm.TimeOfDay")) {
                return JToken.FromObject(value?.ToString() ?? string.Empty);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)) {
                // Any other nullable value type, for example an int? holding 5, becomes 5; the
                // value cannot be null here because nulls returned at the top.
                return JToken.FromObject(value!);
            }
            else if (type.IsClass || type.IsValueType) {
                if (type != typeof(string)) {
                    var members = type.GetProperties(bindingFlags).SelectMany(p => outputDescription.ComplexContents.OfType<OutputParameter>(), (p, opd) => new { p, opd })
                        .Where(a => a.opd.Name == a.p.Name && !a.opd.Omitted)
                        .Select(a => new KeyValuePair<string, JToken>(a.p.Name, ConvertToTrinket(a.p.PropertyType, a.p.GetValue(value), a.opd, binaryData)))
                        .Union(
                                type.GetFields(bindingFlags).SelectMany(f => outputDescription.ComplexContents.OfType<OutputParameter>(), (f, o) => new { f, o })
                            .Where(a => a.o.Name == a.f.Name && !a.o.Omitted)
                            .Select(a => new KeyValuePair<string, JToken>(a.f.Name, ConvertToTrinket(a.f.FieldType, a.f.GetValue(value), a.o, binaryData)))
                    );

                    // If two child descriptions match the same member name, JObject.Add throws on
                    // the duplicate key.
                    var obj = new JObject();
                    foreach (var kvp in members) {
                        obj.Add(kvp.Key, kvp.Value);
                    }

                    return obj;
                }
            }

            // Reached for types that none of the branches accept, such as a declared interface
            // type that is not an enumerable.
            throw new NotSupportedException($"Type not convertible ({type.Name})");
        }

        /// <summary>
        /// Picks the row shape of a table from its element type, for a type implementing
        /// IEnumerable&lt;T&gt; and for IEnumerable&lt;T&gt; itself alike.
        /// </summary>
        private static JArray TableTrinketOfElementType(object value, OutputParameter outputDescription, Type innerType, Dictionary<Guid, byte[]> binaryData) {
            // Nullable element types of any kind are treated as simple values here.
            if (simpleTypes.Contains(innerType) || innerType.IsPrimitive || innerType.IsEnum || (innerType.IsGenericType && innerType.GetGenericTypeDefinition() == typeof(Nullable<>))) {
                // Scalar elements become rows of the form {"value": element}.
                return TableTrinketOfSimpleType(value, outputDescription, innerType);
            }
            else if (innerType.GetInterface(typeof(IEnumerable<>).Name) != null) {
                // Elements that are sequences themselves, such as List<List<int>>, become rows
                // that wrap each inner table.
                return TableTrinketOfImplementationOfIEnumerable(value, outputDescription, binaryData);
            }
            else if (innerType.IsGenericType && innerType.GetGenericTypeDefinition() == typeof(IEnumerable<>)) {
                return TableTrinketOfImplementationOfIEnumerable(value, outputDescription, binaryData);
            }
            else {
                // Any other element type, such as a class like Customer, becomes one object row
                // per element.
                return TableTrinketOfClassOrValueType(value, outputDescription, innerType, binaryData);
            }
        }

        private static JArray TableTrinketOfClassOrValueType(object value, OutputParameter outputDescription, Type innerType, Dictionary<Guid, byte[]> binaryData, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public) {
            var innerProperties = innerType.GetProperties(bindingFlags);
            var innerFields = innerType.GetFields(bindingFlags);

            // Only the member names are collected, to decide whether the element type has any
            // public instance members at all.
            var members = innerProperties.Select(p => new { name = p.Name })
                    .Union(
                        innerFields.Select(f => new { name = f.Name }))
                .ToList();
            // Element types without public instance properties or fields, such as object, give
            // rows {"value": element.ToString()}; a null element gives {"value": null}.
            if (!members.Any()) {
                // no members so treat it as a simple type rows
                var simpleValues = (value as IEnumerable ?? throw new InvalidOperationException()).Cast<object>().Select(a => a?.ToString());

                if (outputDescription.RowLimit > 0) {
                    simpleValues = simpleValues.Take(outputDescription.RowLimit);
                }

                var simpleRows = simpleValues.Select(m => new { value = m });
                return Newtonsoft.Json.Linq.JArray.FromObject(simpleRows);
            }

            // Each non-null element is converted with its runtime type, so members of derived
            // classes count too. The same table description is used, so its ComplexContents name
            // the columns. Null elements are dropped, not emitted as rows.
            var valueEnumerable = value as IEnumerable;
            var rootJson = valueEnumerable?.Cast<object>()
                .Where(o => o is not null)
                .Select(v => ConvertToTrinket(v.GetType(), v, outputDescription, binaryData))
                ?? [];

            // A RowLimit of zero or less means no limit. RowLimit 2 on five elements keeps the
            // first two, and because Take is deferred, only those two are converted.
            if (outputDescription.RowLimit > 0) {
                rootJson = rootJson.Take(outputDescription.RowLimit);
            }

            return new JArray(rootJson);
        }

        private static JArray TableTrinketOfImplementationOfIEnumerable(object value, OutputParameter outputDescription, Dictionary<Guid, byte[]> binaryData) {
            // The first OutputParameter child describes every element, and if it is omitted the
            // table is empty. First throws InvalidOperationException when ComplexContents holds no
            // OutputParameter.
            var rootJson = outputDescription.ComplexContents.OfType<OutputParameter>().First().Omitted
                ? []
                : (value as IEnumerable<object>).Cast<object>()
                    .Select(a => ConvertToTrinket(a.GetType(), a,
                                                    outputDescription.ComplexContents.OfType<OutputParameter>().First(), binaryData));

            if (outputDescription.RowLimit > 0) {
                rootJson = rootJson.Take(outputDescription.RowLimit);
            }

            // Each converted element, often a nested JArray, is wrapped as {"value": element}.
            var rows = rootJson.Select(m => new { value = m });
            return Newtonsoft.Json.Linq.JArray.FromObject(rows);
        }

        private static JArray TableTrinketOfSimpleType(object value, OutputParameter outputDescription, Type innerType) {
            // Applies the same first-child omission rule as above; elements pass through
            // unchanged.
            var simpleTypeValueEnumerable = outputDescription.ComplexContents.OfType<OutputParameter>().First().Omitted
                ? []
                : (value as IEnumerable)!.Cast<object>()
                    .Select(a => a);

            if (outputDescription.RowLimit > 0) {
                simpleTypeValueEnumerable = simpleTypeValueEnumerable.Take(outputDescription.RowLimit);
            }

            // Enum elements become their names and other values keep their type, so [1, 2] becomes
            // [{"value":1},{"value":2}]; the ! only silences the nullable warning, and a null
            // element still serializes as null.
            var rows = simpleTypeValueEnumerable.Select(m => new { value = (innerType.IsEnum ? m.ToString() : m)! });
            return Newtonsoft.Json.Linq.JArray.FromObject(rows);
        }
    }
}
