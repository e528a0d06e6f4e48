/*
 * Turns .NET reflection metadata into workflow parameter descriptions, and turns runtime .NET
 * values into Trinket objects shaped by those descriptions. GetVariableType sorts every type into
 * Simple, Table or Record. GetInputParameterDescription and GetOutputParamterDescription build
 * description trees by recursing through GetMethodParameterDescription and the table helpers.
 * During one build they share a knownDescriptions list, so a non-simple type that is already
 * listed is reused or cloned instead of being walked again. ToMethodDescription combines these for
 * a single method and adds metadata read from attributes. ConvertToTrinket later walks a returned
 * value under the guidance of an output description, and it waits synchronously on the
 * asynchronous table factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.Engine.Model.Variables;
using System.IO;
using System.Text;
using System.Data;
using System.ComponentModel;
using System.Diagnostics;
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Collections;
using System.Runtime.Remoting;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Connector.TaskAuthorization;

namespace ElbeRix.Flow.ApiConnector.AssemblyApi
{
    /// <summary>
    /// Every member is static; the class holds no state apart from the simpleTypes table, so
    /// concurrent callers share nothing mutable.
    /// </summary>
    public class DLLConverter
    {
        /// <summary>
        /// Types treated as leaf values. Contains uses exact type equality, so typeof(Enum) matches
        /// only System.Enum itself; concrete enum types are caught separately through IsEnum in
        /// GetVariableType and ConvertToTrinket, and through IsValueType in TypeCanBeUsedAsInput.
        /// </summary>
        private static readonly Type[] simpleTypes = new[]
        {
            typeof(void), typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long), typeof(decimal),
            typeof(float), typeof(double), typeof(char), typeof(string), typeof(Guid), typeof(DateTime),typeof(Enum)
        };

        // input

        private static InputParameterDescription ToInputParameterDescription(PropertyInfo memberInfo, List<InputParameterDescription> knownDescriptions, BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Instance)
        {
            // Called back by the recursive walk for each usable property of a complex input type.
            // Passing the shared knownDescriptions list lets nested types that were already
            // resolved in this build be reused.
            var desc = GetInputParameterDescription(memberInfo.Name,
                GetDisplayName(memberInfo), 
                GetIsMandatory(memberInfo),
                memberInfo.PropertyType,
                GetAllowedValue(memberInfo),
                bindingFlags, GetDefaultValue(memberInfo),
                knownDescriptions);

            // These attribute-driven settings are applied after the lookup. When
            // GetInputParameterDescription returns the cached instance unchanged, they are written
            // onto that shared instance.
            desc.IsProtected = GetIsPassword(memberInfo);
            desc.CanBeConfigurationReference = GetCanBeConfigurationReference(memberInfo);
            desc.ConfigurationMapping = GetConfigurationMapping(memberInfo);
            // RuntimeValue.Mode falls back to RuntimeMode.Unassigned when the member has no
            // DefaultRuntimeModeAttribute.
            desc.RuntimeValue.Mode = GetDefaultRuntimeValueMapping(memberInfo);

            return desc;
        }

        /// <summary>
        /// Field counterpart of the property overload. It reads FieldType and the field's
        /// attributes, and applies no read/write check because fields have no accessors.
        /// </summary>
        private static InputParameterDescription ToInputParameterDescription(FieldInfo memberInfo, List<InputParameterDescription> knownDescriptions, BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Instance)
        {
            var desc = GetInputParameterDescription(memberInfo.Name,
                GetDisplayName(memberInfo),
                GetIsMandatory(memberInfo),
                memberInfo.FieldType,
                GetAllowedValue(memberInfo),
                bindingFlags, GetDefaultValue(memberInfo),
                knownDescriptions);

            desc.IsProtected = GetIsPassword(memberInfo);
            desc.CanBeConfigurationReference = GetCanBeConfigurationReference(memberInfo);
            desc.ConfigurationMapping = GetConfigurationMapping(memberInfo);
            desc.RuntimeValue.Mode = GetDefaultRuntimeValueMapping(memberInfo);

            return desc;
        }

        // out;

        private static OutputParamterDescription ToOutputParameterDescription(PropertyInfo memberInfo, List<OutputParamterDescription> knownDescriptions, BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Instance)
        {
            // Output members carry only name, display name and type; mandatory flags, allowed
            // values and defaults apply to inputs alone.
            return GetOutputParamterDescription(memberInfo.Name, GetDisplayName(memberInfo), 
                memberInfo.PropertyType, bindingFlags, knownDescriptions);
        }

        private static OutputParamterDescription ToOutputParameterDescription(FieldInfo memberInfo, List<OutputParamterDescription> knownDescriptions, BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Instance)
        {
            return GetOutputParamterDescription(memberInfo.Name, GetDisplayName(memberInfo), 
                memberInfo.FieldType, bindingFlags, knownDescriptions);
        }

        /// <summary>
        /// Shared creationFunc for both directions, chosen at run time by T. Inputs receive
        /// isMandatory, while any other T builds an OutputParamterDescription and ignores that
        /// flag. DotNetType is set on both.
        /// </summary>
        private static T CreateMethodParameterDescription<T>(string identifier, string displayName, WorkflowVariable.VariableType type, IList<MethodParameterDescription> methodParameterDescriptions, bool isMandatory, Type dotnetType)
            where T : MethodParameterDescription
        {
            if (typeof(T) == typeof(InputParameterDescription))
                return new InputParameterDescription(identifier, displayName, type, methodParameterDescriptions, isMandatory) { DotNetType = dotnetType } as T;
           
            return new OutputParamterDescription(identifier, displayName, type, methodParameterDescriptions) { DotNetType = dotnetType } as T;
        }

        public static InputParameterDescription GetInputParameterDescription(string identifier, string displayName, bool isMandatory,
            Type sourceType, string[] allowedValues = null, BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Instance, string defaultValue = null, List<InputParameterDescription> knownDescriptions = null)
        {
            if (knownDescriptions == null)
            {
                knownDescriptions = new List<InputParameterDescription>();
            }

            // Cached entries are matched by the type's FullName rather than by Type identity, so
            // an entry is found for any type with the same full name.
            var knownDescription = knownDescriptions.FirstOrDefault(ipd => ipd.DotNetType.FullName == sourceType.FullName);
            // Simple types are never taken from the cache, so every simple member gets a fresh
            // description that carries its own allowed values and default.
            if (knownDescription != null && knownDescription.Type != WorkflowVariable.VariableType.Simple)
            {
                // Returning the same object requires identifier, display name, default and
                // mandatory flag all to match. Example: two properties Home and Work of type
                // Address produce one walk of Address, and Work receives a Clone with its own
                // identifier.
                if (identifier == knownDescription.Identifier && displayName == knownDescription.DisplayName && defaultValue == knownDescription.DefaultValue && isMandatory == knownDescription.IsMandatory)
                {
                    return knownDescription;
                }
                else
                {
                    return knownDescription.Clone(identifier, displayName, defaultValue, isMandatory);
                }
            }

            // The unresolved placeholder is added to knownDescriptions before the members are
            // walked. A self-referencing type such as Node with a Node Parent property therefore
            // finds the placeholder (type Record, not Simple) on the nested call and stops,
            // instead of recursing without end.
            var newDescription = InputParameterDescription.GetUnresolvedInputParameterDescription(sourceType, GetVariableType(sourceType));
            newDescription.Identifier = identifier;
            newDescription.DisplayName = displayName;
            newDescription.AllowedValues = allowedValues;

            knownDescriptions.Add(newDescription);
            // Input properties need both a getter and a setter plus an input-usable type; fields
            // need only an input-usable type. The walk always uses public instance members,
            // whatever bindingFlags argument was given.
            var mpd = GetMethodParameterDescription<InputParameterDescription>(CreateMethodParameterDescription<InputParameterDescription>, ToInputParameterDescription, ToInputParameterDescription, 
                identifier, displayName, sourceType, isMandatory, (type, info) => CanReadAndWrite(info) && TypeCanBeUsedAsInput(info.PropertyType), (type, info) => TypeCanBeUsedAsInput(info.FieldType), knownDescriptions, BindingFlags.Public | BindingFlags.Instance);
            // Results are copied into the placeholder in place instead of returning mpd, so nested
            // descriptions that already hold a reference to the placeholder (recursive types) see
            // the completed data.
            newDescription.DotNetType = mpd.DotNetType;
            newDescription.IsUnresolved = false;
            newDescription.DisplayName = mpd.DisplayName;
            newDescription.Identifier = identifier;
            newDescription.Type = mpd.Type;
            // ComplexContents is cleared before the children are copied, so the placeholder ends
            // with exactly the walked members.
            newDescription.ComplexContents.Clear();
            newDescription.IsMandatory = isMandatory;
            newDescription.DefaultValue = defaultValue;
            newDescription.DotNetTypeNameOfInnerType = mpd.DotNetTypeNameOfInnerType;
            foreach (var input in mpd.InputParameterDescriptions)
                newDescription.ComplexContents.Add(input);

            return newDescription;
        }

        /// <summary>
        /// Mirrors the input version. Cache identity here depends only on identifier and display
        /// name, because outputs carry no default or mandatory flag.
        /// </summary>
        public static OutputParamterDescription GetOutputParamterDescription(string identifier, string displayName, Type sourceType, 
            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Instance, List<OutputParamterDescription> knownDescriptions = null)
        {
            if (knownDescriptions == null)
            {
                knownDescriptions = new List<OutputParamterDescription>();
            }

            var knownDescription = knownDescriptions.FirstOrDefault(ipd => ipd.DotNetType.FullName == sourceType.FullName);
            if (knownDescription != null && knownDescription.Type != WorkflowVariable.VariableType.Simple)
            {
                if (identifier == knownDescription.Identifier && displayName == knownDescription.DisplayName)
                {
                    return knownDescription;
                }
                else
                {
                    return knownDescription.Clone(identifier, displayName);
                }
            }

            // Same placeholder-first order as the input path, so recursive output types end at the
            // cached placeholder.
            var newDescription = OutputParamterDescription.GetUnresolvedOutputParameterDescription(sourceType, GetVariableType(sourceType));
            newDescription.Identifier = identifier;
            newDescription.DisplayName = displayName;

            knownDescriptions.Add(newDescription);
            // The filter lambdas test their first argument, the type being walked, not the
            // member's type. Every public instance property, read-only ones included, and every
            // public field of a non-simple type is described. isMandatory is passed as true.
            var mpd = GetMethodParameterDescription<OutputParamterDescription>(CreateMethodParameterDescription<OutputParamterDescription>, ToOutputParameterDescription, ToOutputParameterDescription, identifier, displayName, sourceType, true, 
                (type, propertyInfo) => !simpleTypes.Contains(type), (type, fieldInfo) => !simpleTypes.Contains(type),
                knownDescriptions, BindingFlags.Public | BindingFlags.Instance);
            // The outcome is written back into the placeholder so that earlier references captured
            // during recursion stay valid.
            newDescription.DotNetType = mpd.DotNetType;
            newDescription.IsUnresolved = false;
            newDescription.DisplayName = mpd.DisplayName;
            newDescription.Identifier = identifier;
            newDescription.Type = mpd.Type;
            newDescription.DotNetTypeNameOfInnerType = mpd.DotNetTypeNameOfInnerType;
            newDescription.ComplexContents.Clear();
            foreach (var output in mpd.OutputParamterDescriptions)
                newDescription.ComplexContents.Add(output);
            
            return newDescription;
        }


        /// <summary>
        /// Dispatches on GetVariableType. Simple types become leaves, collections become a Table
        /// whose children describe one element, KeyValuePair becomes a record with Key and Value,
        /// and anything else becomes a record of its usable public members.
        /// </summary>
        private static T GetMethodParameterDescription<T>(Func<string, string, WorkflowVariable.VariableType, IList<MethodParameterDescription>, bool, Type, T> creationFunc, Func<PropertyInfo, List<T>, BindingFlags, T> descriptionCreationFuncFromProperty, Func<FieldInfo, List<T>, BindingFlags, T> descriptionCreationFuncFromField, string identifier, string displayName, Type sourceType, bool isMandatory, Func<Type, PropertyInfo, bool> propertyCanBeUsed, Func<Type, FieldInfo, bool> fieldCanBeUsed, List<T> resolved, BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Instance)
             where T : MethodParameterDescription
        {
            var t = GetVariableType(sourceType);
            if (t == WorkflowVariable.VariableType.Simple)
            {
                // A leaf has an empty child array and keeps the caller's mandatory flag.
                return creationFunc(identifier, displayName, WorkflowVariable.VariableType.Simple, new MethodParameterDescription[0], isMandatory, sourceType);
            }

            // Table descriptions are always created with isMandatory false, whatever the caller
            // passed.
            if (t == WorkflowVariable.VariableType.Table)
            {
                var result = creationFunc(
                    identifier,
                    displayName,
                    WorkflowVariable.VariableType.Table,
                    GetTableParameterDescriptions<T>(
                        creationFunc, descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, sourceType, propertyCanBeUsed, fieldCanBeUsed, bindingFlags, resolved),
                    false, sourceType);
                // The element type name is resolved in order: array element type, then the
                // argument of an implemented IEnumerable<>, then the type's own first generic
                // argument (needed for IEnumerable<T> itself, which GetInterface does not return).
                // Example: List<Order> gives Order's full name and int[] gives System.Int32.
                if (sourceType.IsArray)
                    result.DotNetTypeNameOfInnerType = sourceType.GetElementType().FullName;

                else if (sourceType.GetInterface(typeof(IEnumerable<>).Name) != null)
                    result.DotNetTypeNameOfInnerType = sourceType.GetInterface(typeof(IEnumerable<>).Name).GetGenericArguments()[0].FullName;
                else
                    result.DotNetTypeNameOfInnerType = sourceType.GetGenericArguments()[0].FullName;
                return result;
            }

            // KeyValuePair is a struct and would otherwise be walked as a plain record. Here it
            // gets explicit Key and Value children, both non-mandatory, and each is filled from
            // the public members of its generic argument.
            if (sourceType.IsGenericType && sourceType.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
            {
                var args = sourceType.GetGenericArguments();
                var key = creationFunc("Key", "Key", GetVariableType(args[0]), GetPropertiesAndFieldsAsMethodParameterDescription(args[0], descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, propertyCanBeUsed, fieldCanBeUsed, resolved).ToList(), false, args[0]);
                var value = creationFunc("Value", "Value", GetVariableType(args[1]), GetPropertiesAndFieldsAsMethodParameterDescription(args[1], descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, propertyCanBeUsed, fieldCanBeUsed, resolved).ToList(), false, args[1]);

                return creationFunc(identifier, displayName, t, new[] { key, value }, isMandatory, sourceType);
            }

            // Record case: children are the filtered public properties and fields of sourceType,
            // each described through the callbacks with the shared resolved list.
            return creationFunc(identifier, displayName, t, GetPropertiesAndFieldsAsMethodParameterDescription(sourceType, descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, propertyCanBeUsed, fieldCanBeUsed, resolved).ToList(), isMandatory, sourceType);
        }

        /// <summary>
        /// Only properties that can be both read and assigned are offered as inputs.
        /// </summary>
        private static bool CanReadAndWrite(PropertyInfo p)
        {
            return p.CanRead && p.CanWrite;
        }

        /// <summary>
        /// Decides whether a value of this type can be supplied as input. Interfaces are rejected,
        /// arrays follow their element type, streams and KeyValuePair are accepted, and otherwise
        /// the type must be a value type or have a public parameterless constructor. Examples:
        /// List&lt;int&gt; passes, IEnumerable&lt;int&gt; fails, string[] passes through string.
        /// </summary>
        private static bool TypeCanBeUsedAsInput(Type type)
        {
            if (simpleTypes.Contains(type))
                return true;

            if (type.IsPrimitive)
                return true;

            if (type.IsInterface)
                return false;

            // Arrays are judged by their element type. For example, IDisposable[] is rejected
            // because its element type is an interface.
            if (type.IsArray)
                return TypeCanBeUsedAsInput(type.GetElementType());

            if (type == typeof(Stream) || type.IsSubclassOf(typeof(Stream)))
                return true;

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
                return true;

            // Nullable<T>, enums and CancellationToken reach this line and pass as value types.
            return type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>
        /// The order of the checks matters. string implements IEnumerable&lt;char&gt; but is caught
        /// by simpleTypes first, so it is Simple rather than Table. Streams, DataTable and the JSON
        /// object type are made Simple before the collection and class checks would classify them
        /// otherwise.
        /// </summary>
        private static WorkflowVariable.VariableType GetVariableType(Type type)
        {
            if (simpleTypes.Contains(type))
                return WorkflowVariable.VariableType.Simple;

            // Enums are Simple even though they are value types, which would otherwise reach the
            // Record branch at the end.
            if (type.IsEnum)
                return WorkflowVariable.VariableType.Simple;

            if (type.IsPrimitive)
                return WorkflowVariable.VariableType.Simple;

            // Stream subclasses and Treasure are carried as single binary values rather than
            // walked as records.
            if (type == typeof(Stream) || type.IsSubclassOf(typeof(Stream)) || type == typeof(Treasure))
                return WorkflowVariable.VariableType.Simple;

            if (type == typeof(DataTable))
                return WorkflowVariable.VariableType.Simple;

            // Matched by full name, so any type with this name counts as a simple value.
            if (type.FullName == "Newtonsoft.Json.Linq.JObject")
                return WorkflowVariable.VariableType.Simple;

            // Any type that implements IEnumerable<> is a table, for example List<Order>, Order[]
            // or a Dictionary.
            if (type.GetInterface(typeof(IEnumerable<>).Name) != null)
                return WorkflowVariable.VariableType.Table;

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
                return WorkflowVariable.VariableType.Record;

            // IEnumerable<T> does not list itself among its own interfaces, so the open generic
            // definition is checked directly.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                return WorkflowVariable.VariableType.Table;

            // object has no usable structure, so it is treated as a single value.
            if (type == typeof(object))
                return WorkflowVariable.VariableType.Simple;

            if (type.IsClass)
                return WorkflowVariable.VariableType.Record;

            // Nullable<T> is a struct, not a class, so it lands here and takes the classification
            // of its underlying type: int? becomes Simple.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                return GetVariableType(Nullable.GetUnderlyingType(type));

            // Remaining structs become records of their public members.
            if (type.IsValueType)
                return WorkflowVariable.VariableType.Record;

            // Reached by interface types that are not IEnumerable<T>, for example IDisposable,
            // because they are neither classes nor value types.
            throw new NotSupportedException("Type not understood (" + type.Name + ")");
        }

        /// <summary>
        /// Properties come first, then fields. Union drops entries that are equal under the
        /// description type's equality. ToList forces the recursive walks to run immediately,
        /// against the current state of the resolved list.
        /// </summary>
        private static IEnumerable<MethodParameterDescription> GetPropertiesAndFieldsAsMethodParameterDescription<T>(Type t, Func<PropertyInfo, List<T>, BindingFlags, T> descriptionCreationFuncFromProperty, Func<FieldInfo, List<T>, BindingFlags, T> descriptionCreationFuncFromField, Func<Type, PropertyInfo, bool> propertyCanBeUsed, Func<Type, FieldInfo, bool> fieldCanBeUsed, List<T> resolved)
            where T : MethodParameterDescription
        {
            var bindingFlags = BindingFlags.Public | BindingFlags.Instance;
            return t.GetProperties(bindingFlags)
                    .Where(p => propertyCanBeUsed(t, p))
                    .Select(p => descriptionCreationFuncFromProperty(p, resolved, bindingFlags))
                    .Union(t.GetFields(bindingFlags).Where(f => fieldCanBeUsed(t, f))
                    .Select(field => descriptionCreationFuncFromField(field, resolved, bindingFlags))).ToList();
        }

        /// <summary>
        /// Derives the column descriptions of a collection type by finding its element type. The
        /// per-element work is handed to the overload that takes genType.
        /// </summary>
        private static IList<MethodParameterDescription> GetTableParameterDescriptions<T>
            (Func<string, string, WorkflowVariable.VariableType, IList<MethodParameterDescription>, bool, Type, T> creationFunc, Func<PropertyInfo, List<T>, BindingFlags, T> descriptionCreationFuncFromProperty, Func<FieldInfo, List<T>, BindingFlags, T> descriptionCreationFuncFromField, Type type, Func<Type, PropertyInfo, bool> propertyCanBeUsed, Func<Type, FieldInfo, bool> fieldCanBeUsed, BindingFlags bindingFlags, List<T> resolved) 
            where T : MethodParameterDescription
        {
            // Arrays of simple or primitive elements stop here with a single column. Arrays of
            // complex elements fall through, because T[] implements IEnumerable<T>.
            if (type.IsArray)
            {
                // if it is string[], for example

                if (simpleTypes.Contains(type.GetElementType()) || type.GetElementType().IsPrimitive)
                {
                    // Example: string[] yields one mandatory Simple column named "value" with
                    // DotNetType System.String. The inner-type name is not set on this path.
                    var dest = creationFunc("value", "value", WorkflowVariable.VariableType.Simple, new MethodParameterDescription[0], true, type.GetElementType());

                    return new[] { dest };
                }
            }

            if (type.GetInterface(typeof(IEnumerable<>).Name) != null)
            {
                // Example: List<Order> resolves to Order, whose members then become the columns.
                var genType = type.GetInterface(typeof(IEnumerable<>).Name).GetGenericArguments()[0];
                return GetTableParameterDescriptions(creationFunc, descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, propertyCanBeUsed, fieldCanBeUsed, bindingFlags, genType, resolved);
            }

            // Reached for IEnumerable<T> itself, whose generic argument is the element type.
            var genTypeFromGeneric = type.GetGenericArguments()[0];
            return GetTableParameterDescriptions(creationFunc, descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, propertyCanBeUsed, fieldCanBeUsed, bindingFlags, genTypeFromGeneric, resolved);
        }

        /// <summary>
        /// Builds the columns for one element type genType. The result is a single "value" column
        /// for simple elements, a single nested "table" column for collection elements, Key and
        /// Value columns for KeyValuePair, or one column per usable member for anything else.
        /// </summary>
        private static IList<MethodParameterDescription> GetTableParameterDescriptions<T>
            (Func<string, string, WorkflowVariable.VariableType, IList<MethodParameterDescription>, bool, Type, T> creationFunc, Func<PropertyInfo, List<T>, BindingFlags, T> descriptionCreationFuncFromProperty, Func<FieldInfo, List<T>, BindingFlags, T> descriptionCreationFuncFromField, Func<Type, PropertyInfo, bool> propertyCanBeUsed, Func<Type, FieldInfo, bool> fieldCanBeUsed, BindingFlags bindingFlags, Type genType, List<T> resolved)
            where T : MethodParameterDescription
        {
            // Nullable elements count as simple here. Example: List<int?> gives one "value" column
            // typed int? whose inner-type name is the Nullable type's full name.
            if (simpleTypes.Contains(genType) || genType.IsPrimitive || (genType.IsGenericType && genType.GetGenericTypeDefinition() == typeof(Nullable<>)))
            {
                var dest = creationFunc("value", "value", WorkflowVariable.VariableType.Simple, new MethodParameterDescription[0], true, genType);
                dest.DotNetTypeNameOfInnerType = genType.FullName;
                return new[] { dest };
            }

            if (genType.GetInterface(typeof(IEnumerable<>).Name) != null || (genType.IsGenericType && genType.GetGenericTypeDefinition() == typeof(IEnumerable<>)))
            {
                // Nested collections recurse into the collection-level overload with genType as
                // the collection. Example: List<List<int>> gives a "table" column containing one
                // "value" column of int.
                var table = creationFunc(
                    "table",
                    "table",
                    WorkflowVariable.VariableType.Table,
                    GetTableParameterDescriptions(
                        creationFunc,
                        descriptionCreationFuncFromProperty,
                        descriptionCreationFuncFromField,
                        genType,
                        propertyCanBeUsed,
                        fieldCanBeUsed,
                        bindingFlags,
                        resolved),
                    true,
                    genType);
                table.DotNetTypeNameOfInnerType = genType.FullName;
                return new[] { table };
            }

            // Example: Dictionary<string, Order> enumerates KeyValuePair<string, Order>, giving
            // columns Key (Simple) and Value (Record of Order's members).
            if (genType.IsGenericType && genType.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
            {
                var args = genType.GetGenericArguments();
                var key = creationFunc("Key", "Key", GetVariableType(args[0]), GetPropertiesAndFieldsAsMethodParameterDescription(args[0], descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, propertyCanBeUsed, fieldCanBeUsed, resolved).ToList(), false, args[0]);
                var value = creationFunc("Value", "Value", GetVariableType(args[1]), GetPropertiesAndFieldsAsMethodParameterDescription(args[1], descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, propertyCanBeUsed, fieldCanBeUsed, resolved).ToList(), false, args[1]);
                return new[] { key, value };
            }

            // Unlike GetPropertiesAndFieldsAsMethodParameterDescription, this list appends
            // properties then fields without Union. It also honours the bindingFlags argument.
            var description = new List<MethodParameterDescription>();

            var properties = genType.GetProperties(bindingFlags).Where(p => propertyCanBeUsed(genType, p));
            foreach (var propertyInfo in properties)
            {
                description.Add(descriptionCreationFuncFromProperty(propertyInfo, resolved, bindingFlags));
            }

            var fields = genType.GetFields(bindingFlags).Where(f => fieldCanBeUsed(genType, f));
            foreach (var fieldInfo in fields)
            {
                description.Add(descriptionCreationFuncFromField(fieldInfo, resolved, bindingFlags));
            }

            return description;
        }

        // resolve Assembly Definition

        internal static OperationDescription ToMethodDescription(MethodInfo method, AssemblyApiTreeNode parentNode, BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Instance, Func<string, string, bool, AssemblyMethodDescription> assemblyMethodCreationFunc=null)
        {
            // Builds the operation description for one reflected method. Each named, input-usable
            // parameter gets its own input description tree built with a fresh cache. The output
            // is derived from the return type, the display name may be extended with parameter
            // names, and a trigger or method description is then returned with attribute metadata.
            var inputs = new List<InputParameterDescription>();

            // Parameters without a name are skipped entirely and appear neither among the inputs
            // nor in the display-name suffix.
            foreach (var parameterInfo in method.GetParameters().Where(mp => !string.IsNullOrWhiteSpace(mp.Name)))
            {
                // Parameters of types that cannot be used as input, such as interfaces or classes
                // without a public parameterless constructor, are left out of the inputs. They
                // still count towards the display-name suffix below.
                if (!TypeCanBeUsedAsInput(parameterInfo.ParameterType))
                    continue;

                // knownDescriptions is not passed, so each parameter's tree gets its own cache,
                // and nothing is shared between parameters of the same type.
                var description = GetInputParameterDescription(parameterInfo.Name, GetDisplayName(parameterInfo),
                    GetIsMandatory(parameterInfo),
                    parameterInfo.ParameterType,
                    GetAllowedValue(parameterInfo),
                    bindingFlags);
                // Set after construction through the parameter overload, which also considers C#
                // optional-parameter defaults and not only DefaultValueAttribute.
                description.DefaultValue = GetDefaultValue(parameterInfo);
                description.ValidationPattern = GetValidationPattern(parameterInfo);
                description.IsProtected = GetIsPassword(parameterInfo);
                description.CanBeConfigurationReference = GetCanBeConfigurationReference(parameterInfo);
                description.ConfigurationMapping = GetConfigurationMapping(parameterInfo);
                description.RuntimeValue.Mode = GetDefaultRuntimeValueMapping(parameterInfo);

                inputs.Add(description);
            }

            // Output handling has three cases: void gives no output, a trigger is described by the
            // first generic argument of its return type, and any other method by the return type
            // itself.
            var trigger = GetIsTrigger(method);
            OutputParamterDescription output;
            if (method.ReturnType == typeof(void))
            {
                output = null;
            }
            else if (trigger)
            {
                // A CancellationToken passes the input filter as a value type, so for triggers it
                // is removed here and not shown as an input.
                inputs.RemoveAll(t => t.DotNetType == typeof(CancellationToken));

                // Triggers need a generic return type; a non-generic one makes the [0] index
                // throw. Example: a return type of SomeGeneric<Order> is described by Order.
                output = GetOutputParamterDescription("Output", GetDisplayName(method.ReturnType, "Output"),
                    method.ReturnType.GetGenericArguments()[0], bindingFlags);
            }
            else
                output = GetOutputParamterDescription("Output", GetDisplayName(method.ReturnType, "Output"), method.ReturnType, bindingFlags);

            // Without a DisplayNameAttribute the method name is used, and when there are
            // parameters their names are appended. Example: Send(to, subject). Overloads whose
            // parameter names differ therefore get distinct labels.
            var methodDisplayName = GetDisplayName(method);
            var pinfos = method.GetParameters();
            if (pinfos.Any() && methodDisplayName == method.Name && method.GetCustomAttribute<DisplayNameAttribute>() == null)
            {
                methodDisplayName += "(" + pinfos.Select(p => p.Name).Aggregate((sum, next) => sum + ", " + next) +
                                      ")";
            }

            // Outputs is an empty list for void methods rather than null.
            var outputParams = new List<OutputParamterDescription>();
            if (output != null)
                outputParams.Add(output);

            // Triggers are always built as AssemblyTriggerDescription; the optional
            // assemblyMethodCreationFunc factory is used only for ordinary methods.
            if (trigger)
            {
                // ParentNodes is the chain built from the parent's own ParentNodes plus a
                // ParentNode copied from the parent itself. Order falls back to 1 when there is no
                // ApiMethodAttribute.
                return new AssemblyTriggerDescription(method.Name,
                    methodDisplayName, GetHasSideEffects(method))
                {
                    Description = method.GetCustomAttribute<DescriptionAttribute>()?.Description ?? string.Empty,
                    DeclaringType = method.DeclaringType?.FullName,
                    Inputs = inputs,
                    Outputs = outputParams,
                    ParentNodes = parentNode.ParentNodes.And(new ParentNode
                            {Identifier = parentNode.Identifier, DisplayName = parentNode.DisplayName}).ToArray(),
                    AuthorizationRequirements = GetAuthorizationRequirements(method),
                    HelpLink = GetHelpLink(method),
                    Order = method.GetCustomAttribute<ApiMethodAttribute>()?.Order ?? 1
                };
            }

            // The factory lets callers supply a derived AssemblyMethodDescription. The same
            // properties are then set on whichever instance is returned.
            var op = assemblyMethodCreationFunc != null
                ? assemblyMethodCreationFunc(method.Name, methodDisplayName, GetHasSideEffects(method))
                : new AssemblyMethodDescription(method.Name, methodDisplayName,
                    GetHasSideEffects(method));
            op.Description = method.GetCustomAttribute<DescriptionAttribute>()?.Description ?? string.Empty;
            op.DeclaringType = method.DeclaringType?.FullName;
            op.Inputs = inputs;
            op.Outputs = outputParams;
            op.ParentNodes = parentNode.ParentNodes.And(new ParentNode
                {Identifier = parentNode.Identifier, DisplayName = parentNode.DisplayName}).ToArray();
            op.AuthorizationRequirements = GetAuthorizationRequirements(method);
            op.HelpLink = GetHelpLink(method);
            op.Order = method.GetCustomAttribute<ApiMethodAttribute>()?.Order ?? 1;

            return op;
        }
        
        /// <summary>
        /// Composes a help link from HelpLinkAttribute on the method and its chain of declaring
        /// types, innermost first. Collection stops at the first attribute with AppendToParent
        /// false, and the parts are then reversed and concatenated. Example: method "C", nested
        /// class "B", outer class "A" with AppendToParent false gives [C, B, A] reversed to "ABC".
        /// </summary>
        private static string GetHelpLink(MethodInfo method)
        {
            var resultHelpLink = new List<string>();

            var helpLinkAttribute = method.GetCustomAttribute<HelpLinkAttribute>();
            // A non-appending link on the method itself is returned as is, ignoring every
            // enclosing type.
            if (helpLinkAttribute != null && helpLinkAttribute.AppendToParent == false)
            {
                return helpLinkAttribute.HelpLink;
            }
            else if(helpLinkAttribute != null)
            {
                resultHelpLink.Add(helpLinkAttribute.HelpLink);
            }

            // Walks from the method's class outward through enclosing classes of nested types,
            // until DeclaringType is null.
            for (var declaringType = method.DeclaringType; declaringType != null; declaringType = declaringType.DeclaringType)
            {
                helpLinkAttribute = declaringType.GetCustomAttribute<HelpLinkAttribute>();
                if (helpLinkAttribute != null && helpLinkAttribute.AppendToParent == false)
                {
                    resultHelpLink.Add(helpLinkAttribute.HelpLink);
                    // Reversal puts the outermost part first before joining with no separator.
                    resultHelpLink.Reverse();
                    return string.Join("", resultHelpLink);
                }

                if (helpLinkAttribute != null)
                {
                    resultHelpLink.Add(helpLinkAttribute.HelpLink);
                }   
            }

            if (resultHelpLink.Any())
            {
                resultHelpLink.Reverse();
                return string.Join("", resultHelpLink);
            }

            // null when neither the method nor any enclosing type carries a HelpLinkAttribute.
            return null;
        }

        /// <summary>
        /// Resolves authorization requirements of method.
        /// </summary>
        /// <param name="method">Method to get authorization requirements.</param>
        /// <returns>Resolved authorization requirements.</returns>
        private static AuthorizationRequirements GetAuthorizationRequirements(MethodInfo method)
        {
            // All definitions collected below go into one list that is returned in Additive mode.
            // A method without authorization attributes gets an empty requirement set rather than
            // null.
            var requirements = new List<IAuthorizationDefinition>();

            // One ApiKeyAuthorizationDefinition per attribute, in attribute order, with duplicate
            // key names kept.
            var apiKeys = method.GetCustomAttributes<ApiKeyAuthorizationAttribute>().ToList();

            if (apiKeys.Any())
            {
                apiKeys.ForEach(attribute =>
                {
                    requirements.Add(new ApiKeyAuthorizationDefinition
                    {
                        ApiKeyName = attribute.ApiKeyName
                    });
                });
            }

            var oauths = method.GetCustomAttributes<OAuth2AuthorizationAttribute>().ToList();

            if (oauths.Any())
            {
                // Attributes sharing flow, authorization URL and token URL are merged into one
                // definition whose scopes list each attribute's scope. Example: two attributes
                // with the same flow and URLs but scopes read and write give one definition with
                // two scopes.
                oauths
                    .GroupBy(a => new 
                    {
                        a.Flow, 
                        a.AuthorizationUrl, 
                        a.TokenUrl
                    })
                    .Select(g => new OAuth2AuthorizationDefinition
                    {
                        Flow = g.Key.Flow,
                        TokenUrl = g.Key.TokenUrl,
                        AuthorizationUrl = g.Key.AuthorizationUrl,
                        Scopes = g.ToList()
                            .Select(s => new OAuth2Scope()
                            {
                                Name = s.Scope, 
                                Description = s.ScopeDescription
                            }).ToList()
                    })
                    .ForEach(a => requirements.Add(new OAuth2AuthorizationDefinition
                        {
                            Scopes = a.Scopes,
                            TokenUrl = a.TokenUrl,
                            AuthorizationUrl = a.AuthorizationUrl,
                            Flow = a.Flow
                        })
                    );
            }

            var basics = method.GetCustomAttributes<BasicAuthorizationAttribute>().ToList();

            if (basics.Any())
            {
                // Each BasicAuthorizationAttribute adds one definition with no settings, so two
                // attributes yield two identical entries.
                basics.ForEach(attribute =>
                {
                    requirements.Add(new BasicAuthorizationDefinition());
                });
            }

            return new AuthorizationRequirements(requirements)
            {
                Mode = AuthorizationRequirementsMode.Additive
            };
        }
        
        
        [DebuggerStepThrough]
        private static bool GetHasSideEffects(MethodInfo method)
        {
            // Methods are treated as having side effects unless the first HasSideEffectsAttribute
            // says otherwise.
            return method.GetCustomAttributes<HasSideEffectsAttribute>().FirstOrDefault()?.HasSideEffects ?? true;
        }

        [DebuggerStepThrough]
        private static bool GetCanBeConfigurationReference(MemberInfo member)
        {
            // A member can be a configuration reference exactly when it has at least one
            // ConfigurationMappingAttribute.
            return member.GetCustomAttributes<ConfigurationMappingAttribute>().Any();
        }
        
        [DebuggerStepThrough]
        private static bool GetCanBeConfigurationReference(ParameterInfo member)
        {
            return member.GetCustomAttributes<ConfigurationMappingAttribute>().Any();
        }

        [DebuggerStepThrough]
        private static string GetConfigurationMapping(MemberInfo member)
        {
            // Only the first attribute's mapping is used; the result is null without the
            // attribute.
            return member.GetCustomAttributes<ConfigurationMappingAttribute>().FirstOrDefault()?.Mapping;
        }

        [DebuggerStepThrough]
        private static string GetConfigurationMapping(ParameterInfo member)
        {
            return member.GetCustomAttributes<ConfigurationMappingAttribute>().FirstOrDefault()?.Mapping;
        }

        [DebuggerStepThrough]
        private static RuntimeMode GetDefaultRuntimeValueMapping(MemberInfo member)
        {
            // The first DefaultRuntimeModeAttribute wins; without one the mode is Unassigned.
            return member.GetCustomAttributes<DefaultRuntimeModeAttribute>().FirstOrDefault()?.RuntimeMode ??
                   RuntimeMode.Unassigned;
        }

        [DebuggerStepThrough]
        private static RuntimeMode GetDefaultRuntimeValueMapping(ParameterInfo member)
        {
            return member.GetCustomAttributes<DefaultRuntimeModeAttribute>().FirstOrDefault()?.RuntimeMode ??
                   RuntimeMode.Unassigned;
        }

        /// <summary>
        /// Only Nullable&lt;T&gt; properties are optional. Every other property, reference types
        /// included, is marked mandatory.
        /// </summary>
        [DebuggerStepThrough]
        private static bool GetIsMandatory(PropertyInfo p)
        {
            if (p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                return false;
            }
            return true;
        }

        [DebuggerStepThrough]
        private static string[] GetAllowedValue(PropertyInfo p)
        {
            // An enum without ValidValueAttibute offers all its names, and otherwise the attribute
            // values are used (an empty array if none). Example: enum Color {Red, Green} gives
            // ["Red", "Green"], and adding [ValidValue("Red")] narrows it to ["Red"]. Color? is
            // not IsEnum, so it gets attribute values only.
            var enumType = p.PropertyType.IsEnum && !p.GetCustomAttributes<ValidValueAttibute>().Any();

            return enumType
                ? Enum.GetNames(p.PropertyType)
                : p.GetCustomAttributes<ValidValueAttibute>().Select(s => s.Value).ToArray();
        }

        [DebuggerStepThrough]
        private static string[] GetAllowedValue(FieldInfo p)
        {
            // Same rule as the property overload, applied to FieldType.
            var enumType = p.FieldType.IsEnum && !p.GetCustomAttributes<ValidValueAttibute>().Any();

            return enumType
                ? Enum.GetNames(p.FieldType)
                : p.GetCustomAttributes<ValidValueAttibute>().Select(s => s.Value).ToArray();
        }
        
        [DebuggerStepThrough]
        private static string[] GetAllowedValue(ParameterInfo p)
        {
            // Same rule applied to the parameter type.
            var enumType = p.ParameterType.IsEnum && !p.GetCustomAttributes<ValidValueAttibute>().Any();

            return enumType
                ? Enum.GetNames(p.ParameterType)
                : p.GetCustomAttributes<ValidValueAttibute>().Select(s => s.Value).ToArray();
        }

        [DebuggerStepThrough]
        private static bool GetIsMandatory(FieldInfo p)
        {
            if (p.FieldType.IsGenericType && p.FieldType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parameters differ from properties and fields: besides Nullable&lt;T&gt;, a C# optional
        /// parameter is also not mandatory. Example: int retries = 3 gives false.
        /// </summary>
        [DebuggerStepThrough]
        private static bool GetIsMandatory(ParameterInfo p)
        {
            if (p.ParameterType.IsGenericType && p.ParameterType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                return false;
            }

            return !p.IsOptional;
        }

        [DebuggerStepThrough]
        private static string GetValidationPattern(ParameterInfo parameterInfo)
        {
            // Returns an empty string, not null, when no ParameterPatternAttribute is present.
            return parameterInfo.GetCustomAttributes<ParameterPatternAttribute>().FirstOrDefault()?.Pattern ?? string.Empty;
        }

        [DebuggerStepThrough]
        private static string GetDisplayName(MemberInfo method)
        {
            // Uses the first DisplayNameAttribute, otherwise the member's own name.
            return method.GetCustomAttributes<DisplayNameAttribute>().FirstOrDefault()?.DisplayName ?? method.Name;
        }

        [DebuggerStepThrough]
        private static string GetDisplayName(ParameterInfo parameterInfo)
        {
            // Parameters use ParameterDisplayNameAttribute rather than DisplayNameAttribute.
            var displayNameAttribute = parameterInfo.GetCustomAttributes<ParameterDisplayNameAttribute>().FirstOrDefault();

            if (displayNameAttribute != null)
            {
                return displayNameAttribute.DisplayName;
            }

            return parameterInfo.Name;
        }
        [DebuggerStepThrough]
        private static string GetDisplayName(Type type, string defaultName = null)
        {
            // Order of preference: the type's DisplayNameAttribute, then defaultName, then the
            // type name. ToMethodDescription passes "Output", so the type name is not reached
            // there.
            return type.GetCustomAttributes<DisplayNameAttribute>().FirstOrDefault()?.DisplayName ?? defaultName ?? type.Name;
        }

        [DebuggerStepThrough]
        private static bool GetIsPassword(MemberInfo propertyInfo)
        {
            // Only the presence of PasswordPropertyTextAttribute is tested; its Password value is
            // not read.
            return propertyInfo.GetCustomAttribute<PasswordPropertyTextAttribute>() != null;
        }

        [DebuggerStepThrough]
        private static bool GetIsPassword(ParameterInfo parameterInfo)
        {
            return parameterInfo.GetCustomAttribute<PasswordPropertyTextAttribute>() != null;
        }

        [DebuggerStepThrough]
        private static string GetDefaultValue(ParameterInfo parameterInfo)
        {
            var defaultValueAttributes = parameterInfo.GetCustomAttributes<DefaultValueAttribute>()
                .ToArray();

            if (parameterInfo.HasDefaultValue)
            {
                return parameterInfo.DefaultValue?.ToString() ?? string.Empty;
            }

            if (!defaultValueAttributes.Any())
            {
                return null;
            }

            return defaultValueAttributes.First().Value.ToString();
        }

        [DebuggerStepThrough]
        private static string GetDefaultValue(PropertyInfo propertyInfo)
        {
            // Properties and fields have no language-level default, so only DefaultValueAttribute
            // counts, and the first one wins.
            var defaultValueAttributes = propertyInfo.GetCustomAttributes<DefaultValueAttribute>()
                .ToArray();

            if (!defaultValueAttributes.Any())
            {
                return null;
            }

            return defaultValueAttributes.First().Value.ToString();
        }

        [DebuggerStepThrough]
        private static string GetDefaultValue(FieldInfo fieldInfo)
        {
            var defaultValueAttributes = fieldInfo.GetCustomAttributes<DefaultValueAttribute>()
                .ToArray();

            if (!defaultValueAttributes.Any())
            {
                return null;
            }

            return defaultValueAttributes.First().Value.ToString();
        }
        

        [DebuggerStepThrough]
        private static bool GetIsTrigger(MethodInfo p)
        {
            // A method is a trigger exactly when it carries ApiTriggerAttribute.
            var att = p.GetCustomAttribute<ApiTriggerAttribute>();

            return att != null;
        }

        // helpers

        public static WorkflowVariable Convert(Type type, string name)
        {
            // Returns null for void. Otherwise a full output description is built with the name as
            // both identifier and display name, and then turned into a WorkflowVariable.
            if (type == typeof(void))
                return null;
          
            return GetOutputParamterDescription(name, name, type).GetAsWorkflowVariable(name);
        }

        /// <summary>
        /// Converts a runtime value by testing its declared type in a fixed order. The description
        /// decides the null result and skips omitted parts. Record and table children are matched
        /// to members by identifier and converted recursively with their own child descriptions.
        /// </summary>
        public static Trinket ConvertToTrinket(Type type, object value, OutputParamterDescription outputDescription, ITreasurer treasurer, ITableTrinketFactory tableFactory, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public)
        {
            // Null values map by described shape: a record gives NilRecordTrinket.Instance, a
            // table gives an empty table, and anything else gives an empty string trinket.
            if (value == null && outputDescription.Type == WorkflowVariable.VariableType.Record)
                return NilRecordTrinket.Instance;

            if (value == null && outputDescription.Type == WorkflowVariable.VariableType.Table)
                return TableTrinket.Empty();

            if (value == null)
                return StringTrinket.Create("");

            // These early checks leave every later branch with a non-null value.
            if (outputDescription == null)
                return null;

            if (outputDescription.Omitted)
                return null;

            if (simpleTypes.Contains(type) || type.IsPrimitive)
            {
                return outputDescription.Omitted ? null : SimpleTrinket.ConvertToTrinket(value);
            }

            // JSON objects and plain object values are stored as their ToString text.
            if (type.FullName == "Newtonsoft.Json.Linq.JObject" || type == typeof(object))
            {
                return outputDescription.Omitted ? null : StringTrinket.Create(value.ToString());
            }

            if (type.IsEnum)
            {
                return outputDescription.Omitted ? null : SimpleTrinket.ConvertToTrinket(value);
            }

            // A stream that is a remoting transparent proxy is first copied into a local
            // MemoryStream, rewound to position 0 and disposed afterwards. A local stream is
            // passed directly and is not disposed here.
            if (type == typeof(Stream) || type.IsSubclassOf(typeof(Stream)))
            {
                var ms = value as Stream;
                var dispose = false;
                if (RemotingServices.IsTransparentProxy(value))
                {
                    ms = new MemoryStream();
                    (value as Stream).CopyTo(ms);
                    ms.Position = 0;
                    dispose = true;
                }

                // Task.Run moves the asynchronous read to a thread-pool thread, and
                // GetAwaiter().GetResult() blocks until it finishes, rethrowing the original
                // exception rather than an AggregateException.
                var result = outputDescription.Omitted ? null : Task.Run(() => BinaryStreamTrinket.FromStream(ms, treasurer)).GetAwaiter().GetResult();
                if (dispose)
                    ms.Dispose();

                return result;
            }

            if (type == typeof(Treasure))
            {
                return outputDescription.Omitted ? null : BinaryStreamTrinket.FromTreasure(value as Treasure, treasurer);
            }

            // A DataTable is written as XML into a memory buffer, and the resulting bytes are
            // decoded as UTF-8 into a string trinket.
            if (type == typeof(DataTable))
            {
                if (outputDescription.Omitted)
                    return null;

                using (var ms = new MemoryStream())
                {
                    (value as DataTable).WriteXml(ms);
                    return StringTrinket.Create(Encoding.UTF8.GetString(ms.ToArray()));
                }
            }

            // Collections are dispatched by element type. Example: List<int> goes to
            // TableTrinketOfSimpleType, List<List<int>> to
            // TableTrinketOfImplementationOfIEnumerable, and List<Order> to
            // TableTrinketOfClassOrValueType.
            if (type.GetInterface(typeof(IEnumerable<>).Name) != null && type!=typeof(string))
            {
                var innerType = type.GetInterface(typeof(IEnumerable<>).Name).GetGenericArguments()[0];

                if (simpleTypes.Contains(innerType) || innerType.IsPrimitive || (innerType.IsGenericType && innerType.GetGenericTypeDefinition() == typeof(Nullable<>)))
                {
                    return TableTrinketOfSimpleType(value, outputDescription, tableFactory);
                }

                if (innerType.GetInterface(typeof(IEnumerable<>).Name) != null)
                {
                    return TableTrinketOfImplementationOfIEnumerable(value, outputDescription, treasurer, tableFactory);
                }

                if (innerType.IsGenericType && innerType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                {
                    return TableTrinketOfImplementationOfIEnumerable(value, outputDescription, treasurer, tableFactory);
                }

                // The asynchronous table build runs on a thread-pool thread and is waited on
                // synchronously.
                return Task.Run(() => TableTrinketOfClassOrValueType(value, outputDescription, treasurer, tableFactory, innerType)).GetAwaiter().GetResult();
            }

            // Covers a declared type of IEnumerable<T> itself, which GetInterface does not report.
            // The dispatch is the same as above.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                var innerType = type.GetGenericArguments()[0];

                if (simpleTypes.Contains(innerType) || innerType.IsPrimitive || (innerType.IsGenericType && innerType.GetGenericTypeDefinition() == typeof(Nullable<>)))
                {
                    return TableTrinketOfSimpleType(value, outputDescription, tableFactory);
                }

                if (innerType.GetInterface(typeof(IEnumerable<>).Name) != null)
                {
                    return TableTrinketOfImplementationOfIEnumerable(value, outputDescription, treasurer, tableFactory);
                }

                if (innerType.IsGenericType && innerType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                {
                    return TableTrinketOfImplementationOfIEnumerable(value, outputDescription, treasurer, tableFactory);
                }

                return Task.Run(() => TableTrinketOfClassOrValueType(value, outputDescription, treasurer, tableFactory, innerType)).GetAwaiter().GetResult();
            }

            // A boxed Nullable<T> holds its underlying value (null was handled at the top), so it
            // converts like a simple value.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                return SimpleTrinket.ConvertToTrinket(value);
            }

            // Each public property and field is paired with each child description, and only pairs
            // whose identifier equals the member name and are not omitted survive. Members without
            // a matching description are therefore dropped, and each kept member converts
            // recursively with its own child description.
            if (type.IsClass || type.IsValueType)
            {
                if (type != typeof(string))
                {
                    return new RecordTrinket(

                        (from prop in type.GetProperties(bindingFlags).SelectMany(p => outputDescription.OutputParamterDescriptions, (p, opd) => new { p, opd })
                        where prop.opd.Identifier == prop.p.Name && !prop.opd.Omitted
                        select new KeyValuePair<string, Trinket>(prop.p.Name, ConvertToTrinket(prop.p.PropertyType, prop.p.GetValue(value), prop.opd, treasurer, tableFactory)))

                        .Union(
                            from field in type.GetFields(bindingFlags).SelectMany(f => outputDescription.OutputParamterDescriptions, (f, o) => new { f, o })
                            where field.o.Identifier == field.f.Name && !field.o.Omitted
                            select new KeyValuePair<string, Trinket>(field.f.Name, ConvertToTrinket(field.f.FieldType, field.f.GetValue(value), field.o, treasurer, tableFactory))
                        )
                        );
                }
            }


            // Reached by types that match none of the branches above.
            throw new NotSupportedException("Type not convertible (" + type.Name + ")");
        }

        /// <summary>
        /// Builds a table from a collection of records. The columns are the element type's public
        /// property and field names that have a non-omitted child description, in declaration
        /// order. Null items are skipped, RowLimit caps the rows before conversion, and each item
        /// becomes a RecordTrinket.
        /// </summary>
        private static async Task<Trinket> TableTrinketOfClassOrValueType(object value, OutputParamterDescription outputDescription, ITreasurer treasurer, ITableTrinketFactory tableFactory, Type innerType, BindingFlags bindingFlags=BindingFlags.Instance|BindingFlags.Public)
        {
            var properties = innerType.GetProperties(bindingFlags);
            var fields = innerType.GetFields(bindingFlags);

            // Union over anonymous types compares by Name, so a property and a field with the same
            // name produce one column.
            var rows = properties.Select(p => new { p.Name }).Union(fields.Select(f => new { f.Name })).ToList();

            // An element type with no public members, such as object, is stored as a single
            // "value" column holding each item's ToString text.
            if (!rows.Any())
            {
                var values = from serializedItem in (value as System.Collections.IEnumerable).Cast<object>()
                             let fieldValues = new[] { SimpleTrinket.ConvertToTrinket(serializedItem.ToString()) }
                             select new TrinketRow(fieldValues);

                // A RowLimit of zero or less means no limit.
                if (outputDescription!=null && outputDescription.RowLimit > 0)
                    values = values.Take(outputDescription.RowLimit);

                return await tableFactory.CreateTableTrinket(
                 new MemoryTableReader(new List<string> { "value" }, values),
                 new string[] { "value" });
            }

            // Member names without a matching child description, or whose description is omitted,
            // are left out of the column order.
            var ordered = from p in rows
                          where outputDescription.OutputParamterDescriptions.Any(opd => opd.Identifier == p.Name)
                          let includeInOrder = !outputDescription.OutputParamterDescriptions
                                .First(opd => opd.Identifier == p.Name).Omitted
                          where includeInOrder
                          select p;

            var fieldOrder = ordered.Select(p => p.Name).ToList();

            var recordTrinkets = new List<RecordTrinket>();

            // A value that is not IEnumerable yields no rows instead of failing.
            var items = (value as System.Collections.IEnumerable)?.Cast<object>().Where(o => o != null) ?? Enumerable.Empty<object>();
            var limitedItems = outputDescription.RowLimit > 0 ? items.Take(outputDescription.RowLimit) : items;

            foreach (var v in limitedItems)
            {
                // Each item converts by its runtime type under the whole table description, so its
                // members match the table's child identifiers. The result is then converted to
                // RecordTrinket.
                var converted = await TrinketConvert.ConvertAsync(ConvertToTrinket(v.GetType(), v, outputDescription, treasurer, tableFactory), typeof(RecordTrinket));

                recordTrinkets.Add(converted as RecordTrinket);
            }
            return await tableFactory.CreateTableTrinket(
                new RecordTrinketEnumerableReader(recordTrinkets, fieldOrder),
                fieldOrder);
        }

        /// <summary>
        /// Handles collections of collections as a single "value" column. Each item converts under
        /// the first child description, which is the nested "table" column built in
        /// GetTableParameterDescriptions. When that child is omitted, the table has no rows.
        /// </summary>
        private static Trinket TableTrinketOfImplementationOfIEnumerable(object value, OutputParamterDescription outputDescription, ITreasurer treasurer, ITableTrinketFactory tableFactory)
        {
            var usedStuff = outputDescription.OutputParamterDescriptions[0].Omitted ? Enumerable.Empty<TrinketRow>() : from serializedItem in (value as IEnumerable<object>).Cast<object>()
                                                                                                                        let fieldValues = new[] { ConvertToTrinket(serializedItem.GetType(), serializedItem, outputDescription.OutputParamterDescriptions[0], treasurer, tableFactory) }
                                                                                                                        select new TrinketRow(fieldValues);

            // Take wraps the lazy query, so items beyond RowLimit are never converted.
            if (outputDescription.RowLimit > 0)
                usedStuff = usedStuff.Take(outputDescription.RowLimit);

            return Task.Run(() => tableFactory.CreateTableTrinket(
            new MemoryTableReader(new List<string> { "value" }, usedStuff),
            new string[] { "value" }).AsTask()).GetAwaiter().GetResult();

        }

        /// <summary>
        /// Handles collections of simple elements as a single "value" column with one SimpleTrinket
        /// per item. An omitted first child description gives an empty table.
        /// </summary>
        private static Trinket TableTrinketOfSimpleType(object value, OutputParamterDescription outputDescription, ITableTrinketFactory tableFactory)
        {
            var usedStuff = outputDescription.OutputParamterDescriptions[0].Omitted ? Enumerable.Empty<TrinketRow>() : from serializedItem in (value as System.Collections.IEnumerable).Cast<object>()
                                                                                                                        let fieldValues = new[] { SimpleTrinket.ConvertToTrinket(serializedItem) }
                                                                                                                        select new TrinketRow(fieldValues);

            if (outputDescription.RowLimit > 0)
                usedStuff = usedStuff.Take(outputDescription.RowLimit);

            return Task.Run(() => tableFactory.CreateTableTrinket(
            new MemoryTableReader(new List<string> { "value" }, usedStuff),
            new string[] { "value" }).AsTask()).GetAwaiter().GetResult();
        }

        /// <summary>
        /// The description is built with identifier "id" and display name "dispname". Top-level
        /// names do not affect conversion, since only child identifiers are matched against
        /// members.
        /// </summary>
        public static Trinket ConvertToTrinket(Type type, object value, ITreasurer treasurer, ITableTrinketFactory tableFactory)
        {
            return ConvertToTrinket(type, value, GetOutputParamterDescription("id", "dispname", type), treasurer, tableFactory);
        }

        /// <summary>
        /// Takes the type from value.GetType(), so value must be non-null. The runtime type is also
        /// used for the description, which may therefore differ from a declared base type.
        /// </summary>
        public static Trinket ConvertToTrinket(object value, ITreasurer treasurer, ITableTrinketFactory tableFactory)
        {
            return ConvertToTrinket(value.GetType(), value, GetOutputParamterDescription("id", "dispname", value.GetType()), treasurer, tableFactory);
        }
    }
}
