/*
 * Turns operation input descriptions into .NET argument values and calls a connector method by
 * reflection. Call matches each method parameter by name to an input and asks GetRuntimeObject for
 * its value, which picks a path by the input's runtime mode: a mapped trinket goes through
 * TrinketToExternalObject, a constant is used mostly as is, a configuration path is read from
 * referencedObject, and most other inputs are assembled member by member in BuildObject. Tables,
 * records and binary streams become lists, arrays, dictionaries, objects, byte arrays or streams,
 * recursing into nested descriptions. Asynchronous trinket reads are waited on synchronously, so
 * every method here returns plain values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Extensions;

namespace ElbeRix.Flow.ApiConnector.AssemblyApi
{
    public static class AssemblyCaller
    {
        private const BindingFlags BindingFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;

        /// <summary>
        /// Builds one argument per method parameter in declaration order and invokes method on
        /// onThisObject. The arguments are disposed whether the call returns or throws, so a
        /// disposable value passed in cannot be used after Call ends.
        /// </summary>
        public static object Call(MethodInfo method, OperationDescription operation, TrinketDictionary trinkets, object onThisObject, CancellationToken? cancellationToken = null, object referencedObject = null)
        {
            var properties = method.GetParameters().Select(p =>
            {
                // Parameters are matched to inputs by exact, case-sensitive name, and the first
                // input whose Identifier equals the parameter name wins, so a later duplicate
                // identifier is ignored.
                var input = operation.Inputs.FirstOrDefault(input2 => input2.Identifier == p.Name);
                if (input == null)
                {
                    // A parameter with no matching input gets the supplied token only when its
                    // type is exactly CancellationToken and a token was given; otherwise it gets a
                    // zero-initialized value for value types (0 for int) or null.
                    if (p.ParameterType == typeof(CancellationToken) && cancellationToken.HasValue)
                    {
                        return cancellationToken.Value;
                    }
                    return GetDefaultObject(p.ParameterType);
                }
                else
                {
                    // The input's own DotNetType, not the parameter type, drives the conversion,
                    // so the two must agree or Invoke rejects the argument.
                    return GetRuntimeObject(input, input.DotNetType, trinkets, referencedObject: referencedObject);
                }
            }).ToArray();

            try
            {
                return method.Invoke(onThisObject, properties);
            }
            catch (TargetInvocationException ex)
            {
                // Reflection wraps whatever the connector throws in TargetInvocationException; the
                // inner exception is rethrown so callers see the connector's own exception type.
                if (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }

                throw;
            }
            finally
            {
                // Dispose of any disposable object passed as parameter to the connector method
                foreach (var disposed in properties.OfType<IDisposable>())
                {
                    // Dispose failures are swallowed so one failing argument neither stops the
                    // others from being disposed nor replaces the exception from the call.
                    try
                    {
                        disposed.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Resolves one input to a value of type by its RuntimeValue.Mode; modes are tested in
        /// order and the first match returns. Nested descriptions recurse through here and
        /// BuildObject, which carries referencedObject so configuration mappings at any depth read
        /// from the same root, except under single-row mapping, where it is passed as null.
        /// </summary>
        public static object GetRuntimeObject(this InputParameterDescription operationInput, Type type, TrinketDictionary trinkets, object referencedObject = null)
        {
            try
            {
                // Runtime value
                if (operationInput.RuntimeValue.Mode == RuntimeMode.VariableMapping || operationInput.RuntimeValue.Mode == RuntimeMode.CustomTableMapping || operationInput.RuntimeValue.Mode == RuntimeMode.IteratorMapping)
                {
                    // Variable, custom-table and iterator mappings all read a trinket through the
                    // mapping expression, blocking until the read completes, and then convert it
                    // to type.
                    var trinket = Task.Run(() => trinkets.ReadFromExpressionOrThrow(operationInput.RuntimeValue.MappingExpression)).GetAwaiter().GetResult();
                    return TrinketToExternalObject(trinket, type, operationInput);
                }
                if (operationInput.RuntimeValue.Mode == RuntimeMode.Constant)
                {
                    if (type.IsEnum)
                    {
                        // Enum.Parse accepts a member name or a numeric string, so either form of
                        // a constant resolves. Non-enum constants are returned without conversion,
                        // so their runtime type must already fit the target.
                        return Enum.Parse(type, operationInput.RuntimeValue.Value.ToString());
                    }
                    else
                    {
                        return operationInput.RuntimeValue.Value;
                    }
                }
                if (operationInput.RuntimeValue.Mode == RuntimeMode.SingleRowMapping)
                {
                    // Single-row mapping always yields a collection with exactly one element. A
                    // lone child without complex contents is converted directly as that element
                    // (one string for a List<string>); otherwise the children are assembled into
                    // one element object. A type CreateListOfType cannot turn into a list ends in
                    // an exception that the catch below turns into the type's default.
                    IList productReferences = CreateListOfType(type, out Type elementType);
                    if (operationInput.InputParameterDescriptions.Count == 1 && operationInput.InputParameterDescriptions[0].ComplexContents.Count == 0)
                    {
                        object nestedParameter = GetRuntimeObject(operationInput.InputParameterDescriptions[0], elementType, trinkets, null);
                        productReferences.Add(nestedParameter);
                    }
                    else
                    {
                        var productReference = BuildObject(operationInput, trinkets, elementType, null);
                        productReferences.Add(productReference);
                    }

                    if (type.IsArray)
                    {
                        // Elements are gathered in a List<T> first because an array's length is
                        // fixed; the array is then sized from the final count.
                        var productReferencesArray = Array.CreateInstance(elementType, productReferences.Count);
                        productReferences.CopyTo(productReferencesArray, 0);
                        return productReferencesArray;
                    }
                    return productReferences;
                }
                // An unassigned value-type input is not nulled: it falls through the remaining
                // checks to BuildObject, which returns a zero-initialized instance with any
                // assigned children set.
                if (operationInput.RuntimeValue.Mode == RuntimeMode.Unassigned)
                {
                    // only relevant for output parameters but, to be safe, we force
                    // a null in this case
                    if (type.IsClass)
                    {
                        return null;
                    }
                }
                if (operationInput.RuntimeValue.Mode == RuntimeMode.ConfigurationMapping)
                {
                    if (referencedObject == null)
                    {
                        throw new System.NullReferenceException("referencedObject cannot be null if mode is ConfigurationMapping");
                    }
                    object data = null;
                    // The mapping is a dot-separated property path walked from referencedObject's
                    // runtime type. For "Settings.Timeout", step 0 finds Settings and moves to its
                    // value, and step 1 reads Timeout as the result. A null intermediate value
                    // makes GetValue throw TargetException, which the catch below turns into the
                    // type's default.
                    var parameters = operationInput.ConfigurationMapping.Split('.');
                    Type currentObjectType = referencedObject.GetType();
                    for (var i = 0; i < parameters.Length; i++)
                    {
                        PropertyInfo parameterProp = currentObjectType.GetProperty(parameters[i]);

                        if (parameterProp == null)
                        {
                            //couldnt find property with name in connector code
                            throw new Exception("Error in ConfigurationMapping. Property " + parameters[i] + " not part of " + currentObjectType.Name + ".");
                        }
                        else
                        {
                            if (i == parameters.Length - 1)
                            {
                                data = parameterProp.GetValue(referencedObject);
                            }
                            else
                            {
                                // The walk continues from the property's declared type, not the
                                // runtime type of its value, so a property present only on a
                                // derived type is not found.
                                currentObjectType = parameterProp.PropertyType;
                                referencedObject = parameterProp.GetValue(referencedObject);
                            }
                        }
                    }

                    return data;
                }
                // Only modes not matched above reach this point, so a string input in such a mode
                // never goes through BuildObject.
                if (type == typeof(string))
                    // On purpose returning null, and not empty string, to avoid double quotes ("").
                    return null;
                // Create parameter from properties and fields
                return BuildObject(operationInput, trinkets, type, referencedObject);
            }
            catch (FileNotFoundException)
            {
                // A missing file is rethrown unchanged, before the filter below could replace it
                // with a default value.
                throw;
            }
            catch (Exception ex) when (ex.GetType() != typeof(Exception))
            {
                // A constant that does not parse, such as an enum name the type lacks, is passed
                // on as a plain Exception, so that enclosing inputs pass it on as well.
                if (operationInput.RuntimeValue.Mode == RuntimeMode.Constant)
                    throw new Exception("Constant '" + operationInput.RuntimeValue.Value + "' of " + operationInput.Identifier + " is not a valid " + type.Name + ".", ex);
                // A value that cannot be converted gives the type's default. A plain Exception (a
                // mapping expression or configuration path that cannot be read, or a constant that
                // does not parse) is passed on, so the connector is not called without the value.
                return GetDefaultObject(type);
            }
        }

        /// <summary>
        /// Creates type with its parameterless constructor (a value type needs none) and sets each
        /// assigned child input on the public instance property, then the public instance field, of
        /// the same case-sensitive name. A name matching neither is skipped, and unassigned
        /// children keep the constructor's values. For a value type, the boxed copy is what gets
        /// changed and returned.
        /// </summary>
        private static object BuildObject(InputParameterDescription operationInput, TrinketDictionary trinkets, Type type, object referencedObject = null)
        {
            object o = Activator.CreateInstance(type);
            foreach (var input in operationInput.InputParameterDescriptions)
            {
                if (input.RuntimeValue.Mode != RuntimeMode.Unassigned)
                {
                    var property = type.GetProperty(input.Identifier, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    // The null-conditional skips evaluating GetRuntimeObject when no property
                    // matches, so a child is converted only for members that exist.
                    property?.SetValue(o, GetRuntimeObject(input, property.PropertyType, trinkets, referencedObject));
                    var field = type.GetField(input.Identifier, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    field?.SetValue(o, GetRuntimeObject(input, field.FieldType, trinkets, referencedObject));
                }
            }
            return o;
        }

        /// <summary>
        /// Gives the value a parameter of this type holds by default: a zero-initialized instance
        /// for value types, such as 0 or false, and null for reference types.
        /// </summary>
        private static object GetDefaultObject(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }

        /// <summary>
        /// Converts a trinket, or a native value produced from one, to externalObjectType. Checks
        /// run in order: tables, records and binary streams by trinket type; then nullable, Guid,
        /// enum and decimal targets; then blank values for collections and strings; then any other
        /// trinket is reduced to its native value and converted again; last comes
        /// Convert.ChangeType.
        /// </summary>
        private static object TrinketToExternalObject(object trinket, Type externalObjectType, InputParameterDescription parameterDescription)
        {
            switch (trinket)
            {
                case TableTrinket tableTrinket:
                    // The asynchronous table conversion runs on the thread pool and is waited on,
                    // so this method stays synchronous.
                    return Task.Run(() => ConvertTableTrinketToExternalObject(tableTrinket, externalObjectType, parameterDescription)).GetAwaiter().GetResult();
                case RecordTrinket recordTrinket:
                    return ConvertRecordTrinketToExternalObject(recordTrinket, externalObjectType, parameterDescription);
                case BinaryStreamTrinket binaryStreamTrinket when externalObjectType == typeof(byte[]):
                    {
                        // The stream is copied in page-sized chunks and rewound first when
                        // seekable, so bytes read earlier are not skipped. The loop relies on
                        // Position and Length, so the stream must report both; it is disposed once
                        // copied.
                        var buffer = new byte[Environment.SystemPageSize];
                        var byteStream = new List<Byte>();

                        using (var tempStream = Task.Run(() => binaryStreamTrinket.Read()).GetAwaiter().GetResult())
                        {
                            if (tempStream.CanSeek && tempStream.Position != 0)
                            {
                                tempStream.Position = 0;
                            }

                            while (tempStream.Position < tempStream.Length)
                            {
                                var bytesRead = tempStream.Read(buffer, 0, buffer.Length);
                                byteStream.AddRange(buffer.Take(bytesRead));
                            }
                        }

                        return byteStream.ToArray();
                    }
                // A stream target gets the opened stream itself, without copying; when it is a
                // direct argument, Call disposes it after the connector method returns.
                case BinaryStreamTrinket binaryStreamTrinket when externalObjectType == typeof(Stream) || externalObjectType.IsSubclassOf(typeof(Stream)):
                    return Task.Run(() => binaryStreamTrinket.Read()).GetAwaiter().GetResult();
            }

            // For Nullable<T>, an absent or blank value gives null, as does any value that is not
            // a Trinket, so a blank string trinket for int? becomes null. Floating and decimal
            // targets go through a numeric trinket so NaN maps to null, and any conversion failure
            // also yields null instead of throwing.
            if (externalObjectType.IsGenericType && externalObjectType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                if (string.IsNullOrWhiteSpace(trinket?.ToString()))
                {
                    return null;
                }

                if (!(trinket is Trinket nullableTrinket))
                {
                    return null;
                }

                if (!externalObjectType.GetGenericArguments().Any(t => t.IsValueType))
                {
                    return Convert.ChangeType(nullableTrinket.ToNativeType(), Nullable.GetUnderlyingType(externalObjectType));
                }

                try
                {
                    var underlyingType = Nullable.GetUnderlyingType(externalObjectType);
                    if (underlyingType == typeof(double) || underlyingType == typeof(float) || underlyingType == typeof(decimal))
                    {
                        var numericTrinket = TrinketConvert.ConvertToNumericTrinket(nullableTrinket);
                        return numericTrinket.IsNaN ? null : Convert.ChangeType(numericTrinket.ToNativeType(), underlyingType);
                    }

                    return Convert.ChangeType(nullableTrinket.ToNativeType(), underlyingType);
                }
                catch
                {
                    return null;
                }
            }

            if (externalObjectType == typeof(Guid))
            {
                // An unparsable Guid throws FormatException, which propagates to
                // GetRuntimeObject's catch and turns the whole input into its default.
                return Guid.Parse(trinket.ToString());
            }

            if (externalObjectType.IsEnum)
            {
                // An empty value gives the enum's zero value; anything else must parse as a member
                // name or number.
                return string.IsNullOrEmpty(trinket.ToString()) ? Activator.CreateInstance(externalObjectType) : Enum.Parse(externalObjectType, trinket.ToString());
            }

            if (trinket is StringTrinket stringTrinket && externalObjectType == typeof(decimal) && NumericTrinket.TryParse(stringTrinket.Value, out NumericTrinket parsedNumber))
            {
                // With AllowLeadingZero, whole-number text longer than one character that starts
                // with zeros is returned as the original string: "007" stays "007", while "0",
                // "0.5" and "70" become decimals.
                if (parameterDescription.AllowLeadingZero && !stringTrinket.Value.Contains(".") && !stringTrinket.Value.Contains(",") && stringTrinket.Value.Length > 1 && stringTrinket.Value.TrimStart('0').Length < stringTrinket.Value.Length)
                {
                    return stringTrinket.Value;
                }
                return parsedNumber.DecimalValue;
            }

            // Handle null due to empty strings and empty collections
            if (externalObjectType.IsArray)
            {
                // A blank value for an array target gives an empty array of the element type, such
                // as int[0]; a non-blank one continues to the conversions below.
                if (string.IsNullOrWhiteSpace(trinket.ToString()))
                {
                    return Array.CreateInstance(externalObjectType.GetElementType(), 0);
                }
            }
            else if (externalObjectType.GetInterface(typeof(IEnumerable<>).Name) != null && string.IsNullOrWhiteSpace(trinket.ToString()))
            {
                // string implements IEnumerable<char>, so a blank value for a string target lands
                // here and becomes string.Empty; other enumerables need a parameterless
                // constructor and come back empty.
                if (externalObjectType == typeof(string))
                {
                    return string.Empty;
                }
                return Activator.CreateInstance(externalObjectType) as IEnumerable;
            }

            // A blank native string for any other target gives that type's default, so "" becomes
            // 0 for int instead of failing in ChangeType.
            if (trinket is string && string.IsNullOrWhiteSpace(trinket.ToString()) && (externalObjectType.IsClass || externalObjectType.IsValueType))
            {
                return GetDefaultObject(externalObjectType);
            }

            if (trinket is Trinket)
            {
                // Any remaining trinket is replaced by its native value and run through these
                // checks again, so the Guid, enum and blank-value rules apply to native values
                // too.
                return TrinketToExternalObject((trinket as Trinket).ToNativeType(), externalObjectType, parameterDescription);
            }
            try
            {
                // The invariant culture is used only when the current culture throws, so text that
                // parses differently under both keeps the current culture's reading.
                return Convert.ChangeType(trinket, externalObjectType);
            }
            catch
            {
                return Convert.ChangeType(trinket, externalObjectType, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Maps one record onto string[] or List&lt;string&gt;, a KeyValuePair, or an object built
        /// with a parameterless constructor.
        /// </summary>
        private static object ConvertRecordTrinketToExternalObject(RecordTrinket recordTrinket, Type externalObjectType, InputParameterDescription parameterDescription)
        {
            if (externalObjectType == typeof(string[]) || externalObjectType == typeof(List<string>))
            {
                // Each field value becomes its string form, in the order the record yields its
                // keys; the key names are dropped.
                var stringArray = new string[recordTrinket.Keys.Count()];
                var index = 0;
                foreach (var key in recordTrinket.Keys)
                {
                    stringArray[index++] = recordTrinket[key].ToString();
                }

                if (externalObjectType == typeof(string[]))
                {
                    return stringArray;
                }
                return stringArray.ToList();
            }

            if (externalObjectType.IsGenericType && externalObjectType.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
            {
                var kvpTypes = externalObjectType.GetGenericArguments();
                // Key-value pairs read the record fields named exactly Key and Value, converted
                // with the first and second child descriptions, and are built through the pair's
                // two-argument constructor.
                var key = TrinketToExternalObject(recordTrinket["Key"], kvpTypes[0], parameterDescription[0]);
                var value = TrinketToExternalObject(recordTrinket["Value"], kvpTypes[1], parameterDescription[1]);
                return Activator.CreateInstance(externalObjectType, key, value);
            }
            var externalObject = Activator.CreateInstance(externalObjectType);
            // Each record field is set on the public property of the same name, or else the public
            // field; keys without a matching member are ignored. Lookup here is case-sensitive,
            // unlike property lookup for table rows, and the whole description's mode gates every
            // field.
            foreach (string prop in recordTrinket.Keys)
            {
                var propertyInfo = externalObjectType.GetProperty(prop, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                if (propertyInfo != null)
                {
                    if (parameterDescription.RuntimeValue.Mode != RuntimeMode.Unassigned)
                    {
                        propertyInfo.SetValue(externalObject, TrinketToExternalObject(recordTrinket[prop], propertyInfo.PropertyType, parameterDescription));
                    }
                }
                else
                {
                    var fieldInfo = externalObjectType.GetField(prop, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    if (fieldInfo != null)
                    {
                        if (parameterDescription.RuntimeValue.Mode != RuntimeMode.Unassigned)
                        {
                            fieldInfo.SetValue(externalObject, TrinketToExternalObject(recordTrinket[prop], fieldInfo.FieldType, parameterDescription));
                        }
                    }
                }
            }

            return externalObject;
        }

        /// <summary>
        /// Turns a table into a string, a dictionary, or a list or array of elements, reading rows
        /// through the table's reader in order.
        /// </summary>
        private static async Task<object> ConvertTableTrinketToExternalObject(TableTrinket tableTrinket, Type externalObjectType, InputParameterDescription methodParameterDescription)
        {
            if (externalObjectType.IsPrimitive)
            {
                // A primitive target cannot hold a table; the exception reaches GetRuntimeObject's
                // catch, which gives the default, such as 0 for int.
                throw new InvalidOperationException("Cannot convert Table to " + externalObjectType.Name);
            }

            if (externalObjectType == typeof(string))
            {
                return tableTrinket.ToString();
            }

            if (externalObjectType.GetInterface(typeof(IDictionary<,>).Name) != null)
            {
                return Task.Run(() => TableTrinketToDictionary(tableTrinket, externalObjectType, methodParameterDescription)).GetAwaiter().GetResult();
            }

            // CreateListOfType returns null for a generic type that does not implement IList, such
            // as HashSet<T>, and that case is rejected here.
            var productReferences = CreateListOfType(externalObjectType, out Type elementType);

            if (productReferences == null)
            {
                throw new InvalidOperationException("Cannot convert Table to " + externalObjectType.Name);
            }

            var reader = await tableTrinket.GetReader();
            var fields = tableTrinket.FieldNames.ToList();

            while (await reader.Read())
            {
                // For string, primitive and nullable element types, every cell becomes its own
                // element, so a table of 2 rows by 3 columns gives 6 elements, all converted with
                // the first child description.
                if (elementType == typeof(string) || elementType.IsPrimitive || (elementType.IsGenericType && elementType.GetGenericTypeDefinition() == typeof(Nullable<>)))
                {
                    foreach (var trinket in reader.Trinkets.ToList())
                    {
                        productReferences.Add(TrinketToExternalObject(trinket, elementType, methodParameterDescription[0]));
                    }
                    continue;
                }
                // Otherwise each row becomes one element: cell i goes to the public property named
                // by column i, matched ignoring case, or else to the public field of that exact
                // name. Cells pair with FieldNames and child descriptions by position, so both
                // must follow the row's column order.
                var productReference = Activator.CreateInstance(elementType);
                var trinkets = reader.Trinkets.ToList();
                for (var i = 0; i < trinkets.Count; i++)
                {
                    var propertyInfo = elementType.GetProperty(fields[i], System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    if (propertyInfo != null)
                    {
                        // Under variable mapping every matched column is set; in other modes only
                        // columns whose own description is assigned are set, and the rest keep the
                        // element's constructor values.
                        if (methodParameterDescription.RuntimeValue.Mode == RuntimeMode.VariableMapping || methodParameterDescription[i].RuntimeValue.Mode != RuntimeMode.Unassigned)
                        {
                            propertyInfo.SetValue(productReference, TrinketToExternalObject(trinkets[i], propertyInfo.PropertyType, methodParameterDescription[i]));
                        }
                    }
                    else
                    {
                        var fieldInfo = elementType.GetField(fields[i], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                        if (fieldInfo != null)
                        {
                            if (methodParameterDescription.RuntimeValue.Mode == RuntimeMode.VariableMapping || methodParameterDescription[i].RuntimeValue.Mode != RuntimeMode.Unassigned)
                            {
                                fieldInfo.SetValue(productReference, TrinketToExternalObject(trinkets[i], fieldInfo.FieldType, methodParameterDescription[i]));
                            }
                        }
                    }
                }
                productReferences.Add(productReference);
            }

            if (externalObjectType.IsArray)
            {
                var productReferencesArray = Array.CreateInstance(elementType, productReferences.Count);
                productReferences.CopyTo(productReferencesArray, 0);
                return productReferencesArray;
            }
            else
            {
                return productReferences;
            }
        }

        /// <summary>
        /// An array type gets a List&lt;T&gt; of its element type, to be copied into an array
        /// later; any other type is instantiated itself, and its first generic argument becomes the
        /// element type. A non-generic type throws, and a generic type that is not an IList comes
        /// back as null for the caller to handle.
        /// </summary>
        private static IList CreateListOfType(Type externalObjectType, out Type elementType)
        {
            IList list;

            if (externalObjectType.IsArray)
            {
                var typeOfGenericList = typeof(List<>);
                elementType = externalObjectType.GetElementType();
                list = Activator.CreateInstance(typeOfGenericList.MakeGenericType(elementType)) as IList;
            }
            else
            {
                list = Activator.CreateInstance(externalObjectType) as IList;
                if (externalObjectType.GenericTypeArguments.Length == 0)
                {
                    throw new InvalidOperationException("Cannot convert Table to " + externalObjectType.Name);
                }
                else
                {
                    elementType = externalObjectType.GenericTypeArguments[0];
                }
            }

            return list;
        }

        /// <summary>
        /// Each row adds one entry: column 0 is the key and column 1 the value, converted with the
        /// first and second child descriptions, and further columns are ignored. Entries go through
        /// the type's public Add, so a repeated key makes Add throw and the input ends up as its
        /// default in GetRuntimeObject.
        /// </summary>
        private static async Task<object> TableTrinketToDictionary(TableTrinket tableTrinket, Type externalObjectType, InputParameterDescription methodParameterDescription)
        {
            var kvpTypes = externalObjectType.GetGenericArguments();
            var reader = await tableTrinket.GetReader();
            var dictionary = Activator.CreateInstance(externalObjectType);
            var methodInfo = externalObjectType.GetMethod("Add");
            while (await reader.Read())
            {
                var trinkets = reader.Trinkets.ToList();
                var key = TrinketToExternalObject(trinkets[0], kvpTypes[0], methodParameterDescription[0]);
                var value = TrinketToExternalObject(trinkets[1], kvpTypes[1], methodParameterDescription[1]);
                methodInfo.Invoke(dictionary, new object[] { key, value });
            }
            return dictionary;
        }
    }
}
