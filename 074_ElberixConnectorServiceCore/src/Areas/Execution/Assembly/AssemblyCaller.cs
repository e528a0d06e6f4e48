/*
 * Converts an operation's configured inputs into .NET arguments and invokes a reflected method
 * with them, either directly through Call or awaited through CallAsync. Each method parameter is
 * matched by name to an operation input. GetRuntimeObject then picks the value's source from the
 * input's runtime mode: a constant, a JSON token from the trigger data or the current iterator
 * row, a property path on a referenced object, or an object built member by member.
 * TrinketToExternalObject and the record, table and dictionary converters turn JSON tokens into
 * target types, calling back into GetRuntimeObject for nested inputs. Binary placeholders become
 * streams that the calling method closes after the invocation. MakeSureDotNetTypesLoaded fills in
 * the DotNetType values that all of these conversions read.
 */
using Newtonsoft.Json.Linq;
using Elberix.Connector.Service.Core.Areas.Execution.Assembly.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Exceptions;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Shared.DesignTime.Model;
using VariableType = Elberix.Connector.Service.Core.Areas.Execution.Assembly.Model.VariableType;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Execution.Assembly
{
    /// <summary>
    /// Every member is static. The only state shared within one call is the list of created streams
    /// and the Parameter objects, whose RuntimeConfiguration and DotNetType are changed in place by
    /// ConvertTableTrinketToExternalObject and MakeSureDotNetTypesLoaded.
    /// </summary>
    public class AssemblyCaller
    {
        const BindingFlags BindingFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
        /// <summary>
        /// All arguments are converted before Invoke, so a conversion that throws stops the call
        /// before the target method runs. Within GetRuntimeObject, only a GenericExecutionException
        /// on a ConfigurationMapping input gets that far. Streams opened for the arguments are
        /// closed once Invoke returns, so a Stream argument can only be read during the call
        /// itself.
        /// </summary>
        public static object Call(MethodInfo method, Operation operation, JToken trinkets, Dictionary<Guid, byte[]> binaryData, JToken iteratorRow, object onThisObject, object referencedObject, CancellationToken? cancellationToken = default)
        {
            // Owned by this call: every MemoryStream handed out while converting arguments is
            // added here so the finally block can close it.
            var createdStreams = new List<Stream>();
            object[] parameters =
                method
                    .GetParameters()
                    .Select(
                        p =>
                        {
                            // Matching uses exact, case-sensitive name equality, and when two
                            // inputs share a name the first one wins.
                            var input = operation.Inputs.FirstOrDefault(input => input.Name == p.Name);
                            if (input is null)
                            {
                                // An unmatched CancellationToken parameter receives the caller's
                                // token. Without one it gets default(CancellationToken), which is
                                // never cancelled.
                                if (p.ParameterType == typeof(CancellationToken) && cancellationToken.HasValue)
                                {
                                    return cancellationToken.Value;
                                }
                                // Any other unmatched parameter gets zero for value types and null
                                // for reference types, e.g. 0 for an int and null for a string.
                                return GetDefaultObject(p.ParameterType);
                            }
                            // input.DotNetType is passed rather than p.ParameterType, so the
                            // conversion follows the type recorded on the input.
                            return GetRuntimeObject(input, input.DotNetType, trinkets, binaryData, iteratorRow, referencedObject, createdStreams);
                        }
                    )
                    .ToArray();
            try
            {
                return method.Invoke(onThisObject, parameters);
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps whatever the target throws. Rethrowing the inner exception lets
                // callers catch the target's own exception type instead of
                // TargetInvocationException.
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }
                throw;
            }
            finally
            {
                // Errors while closing are swallowed, so one stream that fails does not stop the
                // others from being closed or replace the invocation's own exception.
                foreach (var createdStream in createdStreams)
                {
                    try
                    {
                        createdStream.Close();
                        createdStream.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Binds arguments exactly as Call does, but the invoked method's return value is awaited.
        /// Because the finally block runs only after the await completes, created streams stay open
        /// for the whole asynchronous operation.
        /// </summary>
        public static async Task<object> CallAsync(MethodInfo method, Operation operation, JToken trinkets, Dictionary<Guid, byte[]> binaryData, JToken iteratorRow, object onThisObject, object referencedObject, System.Threading.CancellationToken? cancellationToken = default)
        {
            var createdStreams = new List<Stream>();
            object[] parameters =
                method
                    .GetParameters()
                    .Select(
                        p =>
                        {
                            var input = operation.Inputs.FirstOrDefault(input => input.Name == p.Name);
                            if (input is null)
                            {
                                if (p.ParameterType == typeof(System.Threading.CancellationToken) && cancellationToken.HasValue)
                                {
                                    return cancellationToken.Value;
                                }
                                return GetDefaultObject(p.ParameterType);
                            }
                            return GetRuntimeObject(input, input.DotNetType, trinkets, binaryData, iteratorRow, referencedObject, createdStreams);
                        }
                    )
                    .ToArray();
            try
            {
                // Only the exact non-generic Task type is treated as having no result and yields
                // null.
                if (method.ReturnType == typeof(Task))
                {
                    dynamic task = method.Invoke(onThisObject, parameters);
                    await task;
                    return null;
                }
                else
                {
                    // Other return values are awaited through dynamic binding and their result is
                    // returned boxed, e.g. a Task<int> completing with 5 returns a boxed 5.
                    dynamic task = method.Invoke(onThisObject, parameters);
                    return await task;
                }
            }
            catch (TargetInvocationException e)
            {
                // Only exceptions thrown synchronously by Invoke arrive wrapped. A faulted task's
                // exception is rethrown by await itself and passes this handler untouched.
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }
                throw;
            }
            finally
            {
                foreach (var createdStream in createdStreams)
                {
                    try
                    {
                        createdStream.Close();
                        createdStream.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Resolves one input into a value of the given type. The checks run in a fixed order and
        /// the first matching branch returns. The outer catch turns nearly every failure into the
        /// type's default, so a value that cannot be converted yields 0 or null instead of an
        /// exception. Nested inputs re-enter this method with their own configuration.
        /// </summary>
        public static object GetRuntimeObject(InputParameter operationInput, Type type, JToken trinkets, Dictionary<Guid, byte[]> binaryData, JToken iteratorRow, object referencedObject, List<Stream> createdStreams)
        {
            try
            {
                var runtimeConfiguration = operationInput.RuntimeConfiguration;
                // An input without a runtime configuration is treated as unset and gets the type's
                // default.
                if (runtimeConfiguration == null)
                {
                    return GetDefaultObject(type);
                }

                if (runtimeConfiguration.Mode == RuntimeMode.Disabled)
                {
                    // Disabled reference types and Nullable<T> become null. Disabled value types
                    // such as int are not handled here and continue to the checks below.
                    if (type.IsClass || (type.IsGenericType && type.GetGenericTypeDefinition().Equals(typeof(Nullable<>))))
                    {
                        return null;
                    }
                }
                // This check runs before the mode checks. A Table input in any mode except
                // IteratorEntireData is read as an array, from the iterator row in
                // IteratorCurrentRow mode and from the trigger data otherwise.
                if (operationInput.VariableType == VariableType.Table && runtimeConfiguration.Mode != RuntimeMode.IteratorEntireData)
                {
                    var trinketsTable = ReadFromExpression(runtimeConfiguration.Mode == RuntimeMode.IteratorCurrentRow ? iteratorRow : trinkets, runtimeConfiguration.MappingExpression);
                    return ConvertTableTrinketToExternalObject(trinketsTable as JArray, operationInput, binaryData, iteratorRow, createdStreams);
                }
                // The value is read from the current iterator row instead of the trigger data,
                // e.g. {Amount} on the row {"Amount":"12"} selects "12", which is then converted
                // to type.
                if (runtimeConfiguration.Mode == RuntimeMode.IteratorCurrentRow)
                {
                    var trinketRow = ReadFromExpression(iteratorRow, runtimeConfiguration.MappingExpression);
                    return TrinketToExternalObject(trinketRow, operationInput, type, binaryData, createdStreams);
                }
                // TriggerTrinket and VariableMapping are handled identically: both read from
                // trinkets.
                if (runtimeConfiguration.Mode == RuntimeMode.TriggerTrinket || runtimeConfiguration.Mode == RuntimeMode.VariableMapping)
                {
                    var trinket = ReadFromExpression(trinkets, runtimeConfiguration.MappingExpression);
                    return TrinketToExternalObject(trinket, operationInput, type, binaryData, createdStreams);
                }
                // The constant comes from Value.ToString(). A null Value throws at that call and
                // the outer catch returns the default, except in the nullable-enum case below.
                if (runtimeConfiguration.Mode == RuntimeMode.Manual)
                {
                    if (type.IsEnum)
                    {
                        // Enum names are matched ignoring case here, so "active" parses to a
                        // member named Active, and a numeric string such as "2" parses as that
                        // underlying value.
                        return Enum.Parse(type, runtimeConfiguration.Value.ToString(), true);
                    }
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        // For an enum inside Nullable, a null Value yields the enum's zero value
                        // rather than null.
                        if (type.GetGenericArguments()[0].IsEnum)
                        {
                            // special case for enums, they can not be converted with Convert.ChangeType
                            if (runtimeConfiguration.Value == null)
                                return GetDefaultObject(type.GetGenericArguments()[0]);
                            return Enum.Parse(type.GetGenericArguments()[0], runtimeConfiguration.Value.ToString(), true);
                        }
                        // Other nullable types are converted as their underlying type by recursing
                        // with the same input, so int? with Value "7" becomes a boxed 7. A null
                        // Value fails in the inner call and comes back as 0, not null.
                        return GetRuntimeObject(operationInput, type.GetGenericArguments()[0], trinkets, binaryData, iteratorRow, referencedObject, createdStreams);
                    }
                    // Special case for Microsoft.OData.Edm.Date as it doesn't have a .ctor with paramter type string
                    if (type.FullName.Contains("Microsoft.OData.Edm.Date"))
                    {
                        // The value must match yyyy-MM-dd exactly. Any other form throws and ends
                        // as the default.
                        var date = DateTime.ParseExact(runtimeConfiguration.Value.ToString(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        // Nullable is unwrapped so Activator builds the underlying struct. That
                        // boxed struct also serves as a value of the nullable type.
                        type = Nullable.GetUnderlyingType(type) ?? type;
                        return Activator.CreateInstance(type, date.Year, date.Month, date.Day);
                    }
                    // Special case for Microsoft.OData.Edm.TimeOfDay as it doesn't have a .ctor with paramter type string
                    if (type.FullName.Contains("Microsoft.OData.Edm.TimeOfDay"))
                    {
                        // The HH:mm:ss format has no fraction, so the millisecond argument is
                        // always 0 on this path.
                        var time = DateTime.ParseExact(runtimeConfiguration.Value.ToString(), "HH:mm:ss", CultureInfo.InvariantCulture);
                        type = Nullable.GetUnderlyingType(type) ?? type;
                        return Activator.CreateInstance(type, time.Hour, time.Minute, time.Second, time.Millisecond);
                    }
                    // Special case for DateTimeOffset as it doesn't have a .ctor with paramter type string
                    if (type == typeof(DateTimeOffset))
                    {
                        // Only the exact DateTimeOffset type reaches this branch. DateTimeOffset?
                        // was already unwrapped by the nullable recursion above.
                        return ParseDateTimeOffset(runtimeConfiguration.Value.ToString());
                    }
                    if (type == typeof(Guid))
                    {
                        return Guid.Parse(runtimeConfiguration.Value.ToString());
                    }
                    // Try using the current culture first
                    try
                    {
                        return Convert.ChangeType(runtimeConfiguration.Value.ToString(), type);
                    }
                    catch
                    {
                        // As fallback, attempt to convert the value using the invariant culture
                        // This will make sure that the value is parsed correctly in a majority of cases even if the current culture differs from the invariant culture
                        return Convert.ChangeType(runtimeConfiguration.Value.ToString(), type, CultureInfo.InvariantCulture);
                    }
                }
                // Builds a collection holding exactly one element, not one per iterator row, e.g.
                // an int[] input with one plain child gives an int[] of length 1. That element
                // reads from whatever its own configuration selects.
                if (runtimeConfiguration.Mode == RuntimeMode.IteratorEntireData)
                {
                    var list = CreateListOfType(operationInput.DotNetType, out Type elementType);
                    // A single child with no contents of its own is a scalar element and is
                    // converted with elementType. Any other shape is built as one elementType
                    // object from all children.
                    if (operationInput.ComplexContents.OfType<InputParameter>().Count() == 1 && !operationInput.ComplexContents.OfType<InputParameter>().First().ComplexContents.Any())
                    {
                        var item = GetRuntimeObject(operationInput.ComplexContents.OfType<InputParameter>().First(), elementType, trinkets, binaryData, iteratorRow, referencedObject, createdStreams);
                        list.Add(item);
                    }
                    else
                    {
                        var item = BuildObject(operationInput, trinkets, binaryData, elementType, iteratorRow, createdStreams, referencedObject);
                        list.Add(item);
                    }
                    // For array types CreateListOfType returns a List of the element type, so the
                    // items are copied into an array of the same length.
                    if (operationInput.DotNetType.IsArray)
                    {
                        var array = Array.CreateInstance(elementType, list.Count);
                        list.CopyTo(array, 0);
                        return array;
                    }
                    return list;
                }
                if (runtimeConfiguration.Mode == RuntimeMode.ConfigurationMapping)
                {
                    if (referencedObject == null)
                    {
                        throw new GenericExecutionException("referencedObject cannot be null if mode is ConfigurationMapping");
                    }

                    object result = null;
                    // Walks a dotted path of public properties with case-sensitive names, e.g.
                    // "Connection.Timeout" reads Connection from referencedObject and then Timeout
                    // from that value.
                    var properties = operationInput.ConfigurationMapping.Split('.');
                    Type currentType = referencedObject.GetType();
                    for (int i = 0; i < properties.Length; i++)
                    {
                        var prop = currentType.GetProperty(properties[i]);
                        if (prop == null)
                        {
                            // An unknown segment throws. The filtered catch below passes this
                            // exception on instead of returning a default.
                            throw new GenericExecutionException($"Error in ConfigurationMapping. Property {properties[i]} not part of {currentType.Name}.");
                        }
                        
                        if (i == properties.Length - 1)
                        {
                            result = prop.GetValue(referencedObject);
                        }
                        else
                        {
                            // The next lookup uses the declared property type, so a property that
                            // exists only on a derived runtime type is not found. A null
                            // intermediate value makes the next GetValue throw TargetException,
                            // which ends as the default value and is not passed on.
                            currentType = prop.PropertyType;
                            referencedObject = prop.GetValue(referencedObject);
                        }
                    }

                    return result;
                }
                // A string input whose mode matched no branch above gets null, since string cannot
                // be built member by member.
                if (type == typeof(string))
                    return null;
                // Remaining inputs, including value types in Disabled mode, are built from their
                // child inputs.
                return BuildObject(operationInput, trinkets, binaryData, type, iteratorRow, createdStreams, referencedObject);
            }
            catch (GenericExecutionException) when (operationInput.RuntimeConfiguration.Mode == RuntimeMode.ConfigurationMapping)
            {
                // A configuration path that cannot be read is passed on, so the connector is not
                // called without its value.
                throw;
            }
            catch
            {
                // Every other failure, in any mode, becomes the default: 0 for int, null for
                // classes and Nullable<T>.
                return GetDefaultObject(type);
            }
        }

        /// <summary>
        /// Converts one JSON token to externalObjectType by testing the token's shape first and
        /// then the target type. Branches that do not return fall through to the blank check and
        /// Convert.ChangeType at the end. Exceptions thrown here are left to the calling
        /// GetRuntimeObject frame.
        /// </summary>
        public static object TrinketToExternalObject(
            JToken trinket,
            InputParameter operationInput,
            Type externalObjectType,
            Dictionary<Guid, byte[]> binaryData,
            List<Stream> createdStreams)
        {
            if (trinket is JArray array)
            {
                // The table converter takes its target type from operationInput.DotNetType, not
                // from externalObjectType, and receives no iterator row or referenced object.
                return ConvertTableTrinketToExternalObject(array, operationInput, binaryData, null, createdStreams, null);
            }
            else if (trinket is JObject obj)
            {
                return ConvertRecordTrinketToExternalObject(obj, externalObjectType, operationInput, binaryData, createdStreams);
            }
            else if (externalObjectType.FullName.Contains("Microsoft.OData.Edm.Date"))
            {
                // Five parse attempts run in order and the first success wins. Only the year,
                // month and day are kept.
                var dateString = trinket.ToString();
                if (!DateTime.TryParse(dateString, out var date) &&
                    !DateTime.TryParse(dateString, CultureInfo.CurrentCulture, DateTimeStyles.None, out date) &&
                    !DateTime.TryParse(dateString, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) &&
                    !DateTime.TryParse(dateString, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out date) &&
                    !DateTime.TryParse(dateString, CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal, out date))
                {
                    throw new GenericExecutionException($"Failed to convert '{dateString}' to valid date");
                }
                
                externalObjectType = Nullable.GetUnderlyingType(externalObjectType) ?? externalObjectType;
                return Activator.CreateInstance(externalObjectType, date.Year, date.Month, date.Day);
            }
            else if (externalObjectType.FullName.Contains("Microsoft.OData.Edm.TimeOfDay"))
            {
                // Uses the same parse attempts as the Date branch, but keeps only the time of day,
                // milliseconds included.
                var dateString = trinket.ToString();
                if (!DateTime.TryParse(dateString, out var date) &&
                    !DateTime.TryParse(dateString, CultureInfo.CurrentCulture, DateTimeStyles.None, out date) &&
                    !DateTime.TryParse(dateString, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) &&
                    !DateTime.TryParse(dateString, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out date) &&
                    !DateTime.TryParse(dateString, CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal, out date))
                {
                    throw new GenericExecutionException($"Failed to convert '{dateString}' to valid date");
                }
                
                externalObjectType = Nullable.GetUnderlyingType(externalObjectType) ?? externalObjectType;
                return Activator.CreateInstance(externalObjectType, date.Hour, date.Minute, date.Second, date.Millisecond);
            }
            else if (externalObjectType == typeof(DateTimeOffset))
            {
                // Json.NET may already have read a date string as a Date token. Wrapping that
                // DateTime gives offset zero for a UTC kind and the local offset otherwise.
                if (trinket.Type == JTokenType.Date)
                {
                    return new DateTimeOffset(trinket.Value<DateTime>());
                }
                else
                {
                    return ParseDateTimeOffset(trinket.Value<string>());
                }
            }
            else if (externalObjectType == typeof(byte[]) && trinket.Value<string>().StartsWith("$binary:"))
            {
                // The text after the eight-character "$binary:" prefix must parse as a Guid key of
                // binaryData. A missing key throws KeyNotFoundException. ToArray returns a copy of
                // the stored buffer.
                var rowKey = trinket.Value<string>().Substring("$binary:".Length);
                var buffer = binaryData[Guid.Parse(rowKey)];
                var stream = new MemoryStream(buffer);
                createdStreams.Add(stream);
                return stream.ToArray();
            }
            else if (externalObjectType == typeof(Stream) || externalObjectType.IsSubclassOf(typeof(Stream)))
            {
                // Stream targets drop the first eight characters, the length of "$binary:". The
                // MemoryStream wraps the stored buffer and is recorded so the calling Call or
                // CallAsync closes it after the invocation.
                var rowKey = trinket.Value<string>();
                rowKey = rowKey.Substring("$binary:".Length);
                var buffer = binaryData[Guid.Parse(rowKey)];
                var stream = new MemoryStream(buffer);
                createdStreams.Add(stream);
                return stream;
            }
            else if (externalObjectType.IsEnum || (externalObjectType.IsGenericType && externalObjectType.GetGenericTypeDefinition() == typeof(Nullable<>) && externalObjectType.GetGenericArguments()[0].IsEnum))
            {
                // Enum names are matched case-sensitively here, unlike Manual mode. An empty token
                // gives the enum's zero value, also for a nullable enum target, so this path never
                // returns null.
                var str = trinket.ToString();
                var type = externalObjectType;
                if (externalObjectType.IsGenericType && externalObjectType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    type = externalObjectType.GetGenericArguments()[0];
                }
                if (!string.IsNullOrEmpty(str))
                {
                    return Enum.Parse(type, str);
                }
                return Activator.CreateInstance(type);
            }
            else if (externalObjectType.IsGenericType && externalObjectType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                // Blank tokens become null. Anything else is converted as the underlying type,
                // e.g. "42" for int? becomes a boxed 42.
                if (string.IsNullOrWhiteSpace(trinket?.ToString()))
                {
                    return null;
                }
                return TrinketToExternalObject(trinket, operationInput, Nullable.GetUnderlyingType(externalObjectType), binaryData, createdStreams);
            }
            else if (externalObjectType == typeof(Guid))
            {
                var guidString = trinket.ToString();
                return Guid.Parse(guidString);
            }
            else if (externalObjectType.IsArray)
            {
                // A blank token becomes an empty array of the element type. A non-blank one
                // continues to the generic conversion below.
                if (string.IsNullOrWhiteSpace(trinket.ToString()))
                    return Array.CreateInstance(externalObjectType.GetElementType(), 0);
            }
            else if (externalObjectType.GetInterface(typeof(IEnumerable<>).Name) != null)
            {
                // string implements IEnumerable<char> and so takes this branch. A blank token
                // gives string.Empty for it and a new empty instance for other enumerable types.
                if (string.IsNullOrWhiteSpace(trinket.ToString()))
                {
                    if (externalObjectType == typeof(string))
                    {
                        return string.Empty;
                    }
                    return Activator.CreateInstance(externalObjectType) as IEnumerable;
                }
            }
            // Any remaining blank token gives the type's default.
            if (string.IsNullOrWhiteSpace(trinket.ToString()) && (externalObjectType.IsClass || externalObjectType.IsValueType))
            {
                return GetDefaultObject(externalObjectType);
            }
            try
            {
                return Convert.ChangeType(trinket.ToString(), externalObjectType);
            }
            catch
            {
                // As fallback, attempt to convert the value using the invariant culture
                // This will make sure that the value is parsed correctly in a majority of cases even if the current culture differs from the invariant culture
                return Convert.ChangeType(trinket.ToString(), externalObjectType, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Tries the current culture, the invariant culture, and then the current culture with
        /// AssumeLocal and AssumeUniversal, stopping at the first success. The
        /// GenericExecutionException thrown on failure leaves GetRuntimeObject only for
        /// ConfigurationMapping inputs. Otherwise it is replaced by the default value.
        /// </summary>
        private static DateTimeOffset ParseDateTimeOffset(string s)
        {
            if (!DateTimeOffset.TryParse(s, out var dateTimeOffset) &&
                !DateTimeOffset.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out dateTimeOffset) &&
                !DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeOffset) &&
                !DateTimeOffset.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dateTimeOffset) &&
                !DateTimeOffset.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal, out dateTimeOffset))
            {
                throw new GenericExecutionException($"Failed to convert '{s}' to valid date");
            }
            return dateTimeOffset;
        }

        /// <summary>
        /// The type needs a public parameterless constructor or must be a value type. Each child
        /// input is resolved with its own configuration and assigned to the public instance
        /// property or field with the same exact-case name. Because of ?., the conversion is not
        /// even evaluated when no such member exists.
        /// </summary>
        private static object BuildObject(InputParameter operationInput, JToken trinkets, Dictionary<Guid, byte[]> binaryData, Type type, JToken iterator, List<Stream> createdStreams, object referencedObject = null)
        {
            var instance = Activator.CreateInstance(type);
            foreach (var inputParameter in operationInput.ComplexContents.OfType<InputParameter>())
            {
                var prop = type.GetProperty(inputParameter.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                prop?.SetValue(instance, GetRuntimeObject(inputParameter, inputParameter.DotNetType, trinkets, binaryData, iterator, referencedObject, createdStreams));

                var field = type.GetField(inputParameter.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                field?.SetValue(instance, GetRuntimeObject(inputParameter, inputParameter.DotNetType, trinkets, binaryData, iterator, referencedObject, createdStreams));
            }
            return instance;
        }

        /// <summary>
        /// Value types get a zeroed instance, which Activator returns as null for
        /// Nullable&lt;T&gt;. Reference types get null.
        /// </summary>
        private static object GetDefaultObject(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// Selects a token with Json.NET's SelectToken and returns null when nothing matches. A
        /// name containing a dot is wrapped in bracket notation, so "{Order.Id}" reads one property
        /// literally named Order.Id rather than Id inside Order.
        /// </summary>
        public static JToken ReadFromExpression(JToken trinkets, string mappingExpression)
        {
            // Trim removes every leading and trailing brace, so "{{Name}}" also becomes Name.
            string mappingExpressionStripped = mappingExpression.Trim(new[] { '{', '}' });
            if (mappingExpressionStripped.Contains('.'))
            {
                mappingExpressionStripped = $"['{mappingExpressionStripped}']";
            }
            return trinkets.SelectToken(mappingExpressionStripped);
        }

        /// <summary>
        /// For array types returns a List of the element type, which the callers copy into an array
        /// afterwards. Otherwise instantiates externalObjectType itself and uses its first generic
        /// argument as the element type, e.g. List&lt;Order&gt; gives Order. A non-generic type
        /// throws, and a generic type that is not an IList comes back as null.
        /// </summary>
        private static IList CreateListOfType(Type externalObjectType, out Type elementType)
        {
            IList result;
            if (externalObjectType.IsArray)
            {
                var generic_type_ = typeof(List<>);
                elementType = externalObjectType.GetElementType();
                var construct_me_a_list_ = generic_type_.MakeGenericType(new[] { elementType });
                result = Activator.CreateInstance(construct_me_a_list_) as IList;
            }
            else
            {
                result = Activator.CreateInstance(externalObjectType) as IList;
                if (externalObjectType.GenericTypeArguments.Length == 0)
                {
                    throw new InvalidOperationException($"Cannot convert Table to {externalObjectType.Name}");
                }
                elementType = externalObjectType.GenericTypeArguments[0];
            }

            return result;
        }
        /// <summary>
        /// Builds externalObjectType from a JSON object, recursing through TrinketToExternalObject
        /// for each property value.
        /// </summary>
        private static object ConvertRecordTrinketToExternalObject(JObject recordTrinket, Type externalObjectType, InputParameter input, Dictionary<Guid, byte[]> binaryData, List<Stream> createdStreams)
        {
            var names = recordTrinket.Children<JProperty>().Select(c => c.Name).ToList();
            // String sequences receive every property value as text in document order, and the
            // property names are dropped, e.g. {"a":1,"b":"x"} gives ["1","x"].
            if (externalObjectType == typeof(string[]) || externalObjectType == typeof(List<string>))
            {
                var result = new string[names.Count];
                int i = 0;
                foreach (var name in names)
                {
                    result[i++] = recordTrinket[name].ToString();
                }
                if (externalObjectType == typeof(string[]))
                {
                    return result;
                }
                else
                {
                    return result.ToList();
                }
            }
            // Requires properties named exactly Key and Value. The first two child inputs describe
            // them, in that order.
            if (externalObjectType.IsGenericType && externalObjectType.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
            {
                var genericTypeArguments = externalObjectType.GetGenericArguments();
                var key = TrinketToExternalObject(recordTrinket["Key"], input.ComplexContents[0] as InputParameter, genericTypeArguments[0], binaryData, createdStreams);
                var value = TrinketToExternalObject(recordTrinket["Value"], input.ComplexContents[1] as InputParameter, genericTypeArguments[1], binaryData, createdStreams);
                return Activator.CreateInstance(externalObjectType, key, value);
            }
            else
            {
                var result = Activator.CreateInstance(externalObjectType);
                for (int i = 0; i < names.Count; ++i)
                {
                    var name = names[i];
                    // JSON properties and child inputs are paired by position, not by name, while
                    // the member to set is found by the JSON property name with a case-sensitive
                    // lookup. Properties without a matching public member are ignored.
                    var contentInput = input.ComplexContents[i];
                    var prop = externalObjectType.GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    if (prop != null)
                    {
                        prop.SetValue(result, TrinketToExternalObject(recordTrinket[name], contentInput as InputParameter, prop.PropertyType, binaryData, createdStreams));
                    }
                    else
                    {
                        var field = externalObjectType.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                        if (field != null)
                        {
                            field.SetValue(result, TrinketToExternalObject(recordTrinket[name], contentInput as InputParameter, field.FieldType, binaryData, createdStreams));
                        }
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Converts a JSON array into the type named by input.DotNetType. Primitives are refused,
        /// string gets the array's JSON text, dictionary types go to TableTrinketToDictionary, and
        /// everything else becomes a list or array with one element per row.
        /// </summary>
        private static object ConvertTableTrinketToExternalObject(JArray tableTrinket, InputParameter input, Dictionary<Guid, byte[]> binaryData, JToken iterator, List<Stream> createdStreams, object referencedObject = null)
        {
            var externalObjectType = input.DotNetType;
            if (externalObjectType.IsPrimitive)
            {
                throw new InvalidOperationException($"Cannot convert Table to {externalObjectType.Name}");
            }
            if (externalObjectType == typeof(string))
            {
                // The result is Json.NET's default ToString output of the array, which is indented
                // JSON.
                return tableTrinket.ToString();
            }

            if (externalObjectType.GetInterface(typeof(IDictionary<,>).Name) != null)
            {
                return TableTrinketToDictionary(tableTrinket, input, externalObjectType, binaryData, createdStreams);
            }

            var result = CreateListOfType(externalObjectType, out Type elementType);

            if (result is null)
            {
                throw new InvalidOperationException($"Cannot convert Table to {externalObjectType.Name}");
            }

            // Rewrites each child's configuration in place so it reads the column named after
            // itself, e.g. child Name gets {Name}. The change stays on the shared InputParameter
            // objects after this call returns.
            if (input.RuntimeConfiguration.Mode == RuntimeMode.TriggerTrinket)
            {
                foreach (var inputParameter in input.ComplexContents.OfType<InputParameter>())
                {
                    inputParameter.RuntimeConfiguration = new RuntimeConfiguration { MappingExpression = "{" + inputParameter.Name + "}", Mode = RuntimeMode.TriggerTrinket };
                }
            }
            RuntimeConfiguration runtimeConfiguration = null;
            // Scalar element types read every row with the first child's MappingExpression. If
            // that child has no configuration, no rows are read and the result is null.
            if (elementType == typeof(string) || elementType.IsPrimitive || elementType.IsEnum || Nullable.GetUnderlyingType(elementType) != null)
            {
                var inputParameter = input.ComplexContents.OfType<InputParameter>().First();
                runtimeConfiguration = inputParameter.RuntimeConfiguration;
                if (runtimeConfiguration == null)
                {
                    return null;
                }
            }
            foreach (var row in tableTrinket.Children())
            {
                if (elementType == typeof(string) || elementType.IsPrimitive || elementType.IsEnum)
                {
                    var value = ReadFromExpression(row, runtimeConfiguration.MappingExpression);
                    result.Add(TrinketToExternalObject(value, input, elementType, binaryData, createdStreams));
                }
                else if (elementType.IsGenericType && elementType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    var value = ReadFromExpression(row, runtimeConfiguration.MappingExpression);
                    result.Add(TrinketToExternalObject(value, input, Nullable.GetUnderlyingType(elementType), binaryData, createdStreams));
                }
                else
                {
                    var instance = Activator.CreateInstance(elementType);
                    foreach (var inputParameter in input.ComplexContents.OfType<InputParameter>())
                    {
                        // Each child is resolved with the row as its trinkets, so TriggerTrinket
                        // and VariableMapping children read relative to the row, while
                        // IteratorCurrentRow children still read the iterator row. Members are
                        // matched ignoring case here, unlike BuildObject.
                        var value = GetRuntimeObject(inputParameter, inputParameter.DotNetType, row, binaryData, iterator, referencedObject, createdStreams);
                        var prop = elementType.GetProperty(inputParameter.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
                        if (prop != null)
                        {
                            prop.SetValue(instance, value);
                        }
                        else
                        {
                            var field = elementType.GetField(inputParameter.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
                            if (field != null)
                            {
                                field.SetValue(instance, value);
                            }
                        }
                    }
                    result.Add(instance);
                }

            }
            // Array targets are copied out of the List built by CreateListOfType.
            if (externalObjectType.IsArray)
            {
                var array = Array.CreateInstance(elementType, result.Count);
                result.CopyTo(array, 0);
                return array;
            }
            return result;
        }

        /// <summary>
        /// Each object row must carry key and value properties, matched ignoring case, and rows
        /// that are not objects are skipped. The first two child inputs describe the key and the
        /// value. Add is found by name and called by reflection, so for
        /// Dictionary&lt;TKey,TValue&gt; a repeated key throws and the input being resolved ends
        /// with its default value.
        /// </summary>
        private static object TableTrinketToDictionary(JArray tableTrinket, InputParameter input, Type externalObjectType, Dictionary<Guid, byte[]> binaryData, List<Stream> createdStreams)
        {
            var genericTypeArguments = externalObjectType.GetGenericArguments();
            var result = Activator.CreateInstance(externalObjectType);
            var add = externalObjectType.GetMethod("Add");

            foreach (var row in tableTrinket.Children<JObject>())
            {
                var key = TrinketToExternalObject(row.GetValue("key", StringComparison.OrdinalIgnoreCase), input.ComplexContents[0] as InputParameter, genericTypeArguments[0], binaryData, createdStreams);
                var value = TrinketToExternalObject(row.GetValue("value", StringComparison.OrdinalIgnoreCase), input.ComplexContents[1] as InputParameter, genericTypeArguments[1], binaryData, createdStreams);
                add.Invoke(result, new[] { key, value });
            }
            return result;
        }
        /// <summary>
        /// Sets DotNetType from DotNetTypeName for the operation's inputs and outputs, searching
        /// the given assemblies in order before falling back to Type.GetType. Every top-level
        /// parameter is checked. Nested contents are visited only where
        /// CheckIfTypeNeedsToBeResolved accepts them, and their own children only through them.
        /// </summary>
        public static void MakeSureDotNetTypesLoaded(Operation operation, params System.Reflection.Assembly[] assembly)
        {
            System.Reflection.Assembly AssemblyResolver(AssemblyName name)
            {
                return null;
            }

            // Used with Type.GetType below: looks the name up in the assembly that was resolved
            // and returns null when there is none.
            Type TypeResolver(System.Reflection.Assembly assembly, string typeName, bool ignoreCase)
            {
                if (assembly is null) return null;
                return assembly.GetType(typeName, false, ignoreCase);
            }

            void LoadType(Parameter t)
            {
                try
                {
                    // A parameter is resolved when it is flagged, unset, or typed as object.
                    if (t.TypeMustBeResolved || t.DotNetType == typeof(object) || t.DotNetType is null)
                    {
                        foreach (var a in assembly)
                        {
                            // Each attempt overwrites DotNetType, so a parameter that was object
                            // and is found in no assembly or fallback ends up null.
                            t.DotNetType = a.GetType(t.DotNetTypeName, false);
                            if (t.DotNetType is null)
                            {
                                // Retries with the part before the first comma, e.g. "Ns.Order,
                                // Lib" becomes "Ns.Order".
                                t.DotNetType = a.GetType(t.DotNetTypeName.Split(',')[0], false);
                            }
                            if (t.DotNetType is null && t.DotNetTypeName.StartsWith("System.Nullable"))
                            {
                                // For example, "System.Nullable`1[[Ns.Status, Lib]]" split at the
                                // first comma gives "System.Nullable`1[[Ns.Status", and the part
                                // after the last '[' is "Ns.Status". If that name is found, it is
                                // wrapped as Nullable<Ns.Status>.
                                var tName = t.DotNetTypeName.Split(new[] { ',' })[0].Split(new[] { '[' }).Last();
                                t.DotNetType = a.GetType(tName);
                                if (t.DotNetType != null)
                                {
                                    var gtype = typeof(Nullable<>);
                                    t.DotNetType = gtype.MakeGenericType(new[] { t.DotNetType });
                                }
                            }
                            if (t.DotNetType != null)
                            {
                                break;
                            }
                        }
                        if (t.DotNetType is null)
                        {
                            t.DotNetType = Type.GetType(t.DotNetTypeName);
                            if (t.DotNetType is null)
                            {
                                t.DotNetType = Type.GetType(t.DotNetTypeName, AssemblyResolver, TypeResolver);
                            }
                        }
                        // The flag is cleared only when a type was found. Errors while resolving
                        // are ignored, and the parameter keeps whatever the last attempt set.
                        if (t.DotNetType != null)
                        {
                            t.TypeMustBeResolved = false;
                        }
                    }
                }
                catch
                {
                }
                // Children are visited even when resolving this parameter failed.
                foreach (var sub in t.ComplexContents.Where(CheckIfTypeNeedsToBeResolved))
                {
                    LoadType(sub);
                }
            }

            foreach (var input in operation.Inputs)
            {
                LoadType(input);
            }
            // Outputs go through the same resolution as inputs.
            foreach (var input in operation.Outputs)
            {
                LoadType(input);
            }
        }

        /// <summary>
        /// A child needs resolving when it is flagged, or when it is typed object although its name
        /// does not start with System.Object. A child with a null DotNetType and no flag is not
        /// visited.
        /// </summary>
        private static bool CheckIfTypeNeedsToBeResolved(Parameter description)
        {
            if (description.TypeMustBeResolved) return true;
            if (description.DotNetType == typeof(object) && !description.DotNetTypeName.StartsWith("System.Object")) return true;
            return false;
        }
    }
}
