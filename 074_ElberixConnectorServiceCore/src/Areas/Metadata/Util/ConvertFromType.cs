/*
 * Builds input and output parameter metadata trees from .NET types by reflection.
 * ToInputParameterDescription and ToOutputParameterDescription read attributes on a property or
 * field and hand off to GetInputParameterDescription or GetOutputParameterDescription. Those
 * either reuse an entry from a shared "known" list or add an unresolved placeholder to it and then
 * expand the type through GetOperationParameterDescription. That method classifies the type with
 * GetVariableType and builds children for tables, key/value pairs, or public instance properties
 * and fields by calling back into the To* methods. The same list is threaded through every call,
 * so a type met again while it is still being expanded is found there and not expanded twice. The
 * attribute readers at the end supply ids, names, defaults and flags.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Util;

public partial class ConvertFromType
{
    /// <summary>
    /// Membership here is an exact Type match. typeof(Enum) matches only System.Enum itself, not a
    /// concrete enum, so the methods below test IsEnum separately. Strings must stay in this list
    /// so GetVariableType returns Scalar for them before its IEnumerable&lt;&gt; test, which string
    /// would otherwise satisfy through IEnumerable&lt;char&gt;.
    /// </summary>
    public static readonly Type[] simpleTypes = new[]
    {
        typeof(void),
        typeof(bool),
        typeof(byte),
        typeof(short),
        typeof(int),
        typeof(long),
        typeof(decimal), 
        typeof(float),
        typeof(double),
        typeof(char),
        typeof(string),
        typeof(Guid),
        typeof(DateTime),
        typeof(DateTimeOffset),
        typeof(Enum)
    };

    /// <summary>
    /// The id is passed as a lambda rather than a value because GetInputId returns a new Guid on
    /// each call when no InputParameterAttribute is present. The callee decides when to evaluate
    /// it.
    /// </summary>
    public static InputParameterMetadata ToInputParameterDescription(PropertyInfo memberInfo, List<InputParameterMetadata> knownInputParameters)
    {
        //The first thing we do here is to see if we already know this metadata -> then we don't have to recurse.
        var inputDescription = GetInputParameterDescription(() => GetInputId(memberInfo), memberInfo.Name, GetDisplayName(memberInfo), GetIsMandatory(memberInfo), GetIsReflectionOnly(memberInfo), memberInfo.PropertyType, knownInputParameters, GetAllowedValue(memberInfo), GetDefaultValue(memberInfo));
        // These assignments run after the description is returned, so they also overwrite fields
        // on a description that was reused from knownInputParameters.
        inputDescription.IsProtected = GetIsPassword(memberInfo);
        inputDescription.CanBeConfigurationReference = GetCanBeConfigurationReference(memberInfo);
        inputDescription.ConfigurationMapping = GetConfigurationMapping(memberInfo);
        // This member-level value replaces the type-level DefaultRuntimeMode that
        // GetInputParameterDescription set from the member's type.
        inputDescription.DefaultRuntimeMode = GetDefaultRuntimeValueMapping(memberInfo);
        inputDescription.IsHidden = GetIsHidden(memberInfo);
        inputDescription.Order = GetOrder(memberInfo);

        if (inputDescription.DefaultRuntimeMode == RuntimeMode.Authored && !string.IsNullOrWhiteSpace(inputDescription.DefaultValue))
        {
            inputDescription.DefaultRuntimeMode = RuntimeMode.BranchedOn; //if defaultvalue is set to something and Designtime mode is not then set it to BranchedOn (=Override) by default (otherwise it will not be sent to configuration service).
        }
        return inputDescription;
    }
    /// <summary>
    /// Same as the property overload, but it reads FieldType. It does not promote the runtime mode
    /// when a default value is present.
    /// </summary>
    public static InputParameterMetadata ToInputParameterDescription(FieldInfo memberInfo, List<InputParameterMetadata> knownDescriptions)
    {
        //The first thing we do here is to see if we already know this metadata -> then we don't have to recurse.
        var inputDescription = GetInputParameterDescription(() => GetInputId(memberInfo), memberInfo.Name, GetDisplayName(memberInfo), GetIsMandatory(memberInfo), GetIsReflectionOnly(memberInfo), memberInfo.FieldType, knownDescriptions, GetAllowedValue(memberInfo), GetDefaultValue(memberInfo));
        inputDescription.IsProtected = GetIsPassword(memberInfo);
        inputDescription.CanBeConfigurationReference = GetCanBeConfigurationReference(memberInfo);
        inputDescription.ConfigurationMapping = GetConfigurationMapping(memberInfo);
        inputDescription.DefaultRuntimeMode = GetDefaultRuntimeValueMapping(memberInfo);
        inputDescription.IsHidden = GetIsHidden(memberInfo);
        inputDescription.Order = GetOrder(memberInfo);
        return inputDescription;
    }

    /// <summary>
    /// Output descriptions take no mandatory, allowed-value or default-value information. Only
    /// omission, visibility and order are layered on after the lookup or build.
    /// </summary>
    public static OutputParameterMetadata ToOutputParameterDescription(PropertyInfo memberInfo, List<OutputParameterMetadata> knownOutputParameters)
    {
        //The first thing we do here is to see if we already know this metadata -> then we don't have to recurse.
        var outputDescription = GetOutputParameterDescription(() => GetOutputId(memberInfo), memberInfo.Name, GetDisplayName(memberInfo), GetIsReflectionOnly(memberInfo), memberInfo.PropertyType, knownOutputParameters);
        outputDescription.IsOmittedByDefault = GetIsOmittedByDefault(memberInfo);
        outputDescription.IsHidden = GetIsHidden(memberInfo);
        outputDescription.Order = GetOrder(memberInfo);
        return outputDescription;
    }
    public static OutputParameterMetadata ToOutputParameterDescription(FieldInfo memberInfo, List<OutputParameterMetadata> knownOutputParameters)
    {
        //The first thing we do here is to see if we already know this metadata -> then we don't have to recurse.
        var outputDescription = GetOutputParameterDescription(() => GetOutputId(memberInfo), memberInfo.Name, GetDisplayName(memberInfo), GetIsReflectionOnly(memberInfo), memberInfo.FieldType, knownOutputParameters);
        outputDescription.IsOmittedByDefault = GetIsOmittedByDefault(memberInfo);
        outputDescription.IsHidden = GetIsHidden(memberInfo);
        outputDescription.Order = GetOrder(memberInfo);
        return outputDescription;
    }


    /// <summary>
    /// Returns an existing description when one matches, otherwise builds a new one and registers
    /// it in knownInputParameters before recursing. The returned object is the one stored in the
    /// list, so later matches hand back the same instance.
    /// </summary>
    public static InputParameterMetadata GetInputParameterDescription(Func<Guid> id, string name, string displayName, bool isMandatory, bool isReflectionOnly, Type sourceType, List<InputParameterMetadata> knownInputParameters, string[] allowedValues = null, string defaultValue = null)
    {
        //We test the Identifier first because it is the only variable we can set without going through the recursive function below.
        var knownDescription = knownInputParameters
            .FirstOrDefault(ipd => ipd.Identifier == id().ToString());

        // An identifier match only happens when id yields a stable value, such as one from an
        // attribute. With generated Guids each call to id differs, so the structural match below
        // does the work.
        if (knownDescription != null)
        {
            return knownDescription;
        }
        //We might have added this description before.
        knownDescription = knownInputParameters
            .FirstOrDefault(ipd =>
                ipd.DotNetTypeName == sourceType.AssemblyQualifiedName &&
                name == ipd.Name &&
                displayName == ipd.DisplayName &&
                defaultValue == ipd.DefaultValue &&
                isMandatory == ipd.IsMandatory
            );

        // A structural match is reused only for Table and ComplexNoTable entries. A scalar with
        // the same type, name, display name, default and mandatory flag gets a fresh description
        // each time, and each one is also added to the list.
        if (knownDescription != null && knownDescription.Type != VariableType.Scalar)
        {
            return knownDescription;
        }

        // The placeholder's Name and DisplayName come from the type's full name, but the next
        // lines overwrite them with the supplied values.
        var description = GetUnresolvedInputParameterMetadata(sourceType, GetVariableType(sourceType));

        // id is evaluated again here. Without an attribute-supplied Guid, this identifier differs
        // from the one tried in the first lookup.
        description.Identifier = id().ToString();
        description.Name = name;
        description.DisplayName = displayName;
        description.IsMandatory = isMandatory;
        description.DefaultValue = defaultValue;
        description.AllowedValues = allowedValues;
        knownInputParameters.Add(description); //We add it before calling the recursive function so that we can catch self-referencing classes.

        //Here we check the DefaultRuntimeMode attribute of the type.
        description.DefaultRuntimeMode = GetDefaultRuntimeValueMapping(sourceType); 

        //Here we start the recursion.
        var resolvedInputParameterMetadata = GetOperationParameterDescription<InputParameterMetadata>(CreateOperationParameterDescription<InputParameterMetadata>, ToInputParameterDescription, ToInputParameterDescription, id, name, displayName, sourceType, isMandatory, isReflectionOnly, (type, info) => CanReadAndWrite(info) && TypeCanBeUsedAsInput(info.PropertyType), (type, info) => TypeCanBeUsedAsInput(info.FieldType), knownInputParameters);

        //We found the opposite
        description.IsUnresolved = false;
        //Copy relevant info

        description.DisplayName = resolvedInputParameterMetadata.DisplayName; //We copy the display name because the recursive call works on the underlying type which may not have the display name.
        // The children are copied into the placeholder instead of returning the resolved object.
        // Nested members that hit the placeholder during recursion already hold a reference to it,
        // and this way they see the filled-in contents. Type keeps the value computed by
        // GetVariableType.
        description.ComplexContents.Clear();
        description.DotNetTypeNameOfInnerType = resolvedInputParameterMetadata.DotNetTypeNameOfInnerType;
        foreach (var s in resolvedInputParameterMetadata.ComplexContents)
        {
            description.ComplexContents.Add(s);
        }
        return description;
    }

    /// <summary>
    /// Used as a placeholder for a type that is being resolved. IsUnresolved stays true only until
    /// GetInputParameterDescription finishes the recursion.
    /// </summary>
    public static InputParameterMetadata GetUnresolvedInputParameterMetadata(Type ofType, VariableType variableType)
    {
        return new InputParameterMetadata
        {
            Name = ofType.FullName,
            DisplayName = "unresolved (" + ofType.FullName + ")",
            IsUnresolved = true,
            DotNetTypeName = ofType.AssemblyQualifiedName,
            Type = variableType
        };
    }
    /// <summary>
    /// Unlike the input placeholder, Name and DisplayName are left unset here and are supplied by
    /// the caller.
    /// </summary>
    public static OutputParameterMetadata GetUnresolvedOutputParameterDescription(Type sourceType, VariableType getVariableType)
    {
        return new OutputParameterMetadata
        {
            IsUnresolved = true,
            DotNetTypeName = sourceType.AssemblyQualifiedName,
            Type = getVariableType
        };
    }

    /// <summary>
    /// Mirrors GetInputParameterDescription with a smaller structural key (type, name, display
    /// name). Mandatory is always passed as true into the recursion.
    /// </summary>
    public static OutputParameterMetadata GetOutputParameterDescription(Func<Guid> id, string name, string displayName, bool isReflectionOnly, Type sourceType, List<OutputParameterMetadata> knownOutputParameters)
    {
        //We test the Identifier first because it is the only variable we can set without going through the recursive function below.
        var knownDescription = knownOutputParameters
            .FirstOrDefault(ipd => ipd.Identifier == id().ToString());

        // As with inputs, this only matches when GetOutputId returns the same Guid twice, which
        // requires an OutputParameterAttribute with an Id.
        if (knownDescription != null)
        {
            return knownDescription;
        }
        //We might have added this description before.
        knownDescription = knownOutputParameters
            .FirstOrDefault(ipd => ipd.DotNetTypeName == sourceType.AssemblyQualifiedName &&
                                   name == ipd.Name &&
                                   displayName == ipd.DisplayName
            );

        if (knownDescription != null && knownDescription.Type != VariableType.Scalar)
        {
            return knownDescription;
        }

        var description = GetUnresolvedOutputParameterDescription(sourceType, GetVariableType(sourceType));

        description.Identifier = id().ToString();
        description.Name = name;
        description.DisplayName = displayName;

        // Registered before recursing so that a self-referencing type finds this entry through the
        // structural lookup above instead of expanding forever.
        knownOutputParameters.Add(description);

        // Both filters receive the containing type, not the member's type. Any containing type
        // that is not in simpleTypes therefore exposes every public instance property and field,
        // with no read/write check as the input path has.
        var resolvedOutputParameterMetadata = GetOperationParameterDescription<OutputParameterMetadata>(CreateOperationParameterDescription<OutputParameterMetadata>, ToOutputParameterDescription, ToOutputParameterDescription, id, name, displayName, sourceType, true, isReflectionOnly, (type, propertyInfo) => !simpleTypes.Contains(type), (type, fieldInfo) => !simpleTypes.Contains(type), knownOutputParameters);

        //We found the opposite
        description.IsUnresolved = false;
        //Copy relevant info
        description.DisplayName = resolvedOutputParameterMetadata.DisplayName; //We copy the display name because the recursive call works on the underlying type which may not have the display name.
        // Unlike the input version, Type is also taken from the resolved result.
        description.Name = name; //We use the supplied name since this overrides the one in the recursive future call.
        description.Type = resolvedOutputParameterMetadata.Type;
        description.DotNetTypeNameOfInnerType = resolvedOutputParameterMetadata.DotNetTypeNameOfInnerType;
        description.ComplexContents.Clear();
        foreach (var s in resolvedOutputParameterMetadata.ComplexContents)
        {
            description.ComplexContents.Add(s);
        }
        return description;
    }




    /// <summary>
    /// Central dispatcher: GetVariableType picks the shape, and creationFunc builds the node.
    /// Children come from GetTableParameterDescriptions for tables, from Key/Value nodes for
    /// KeyValuePair, or from public instance members for other complex types. The two
    /// member-conversion delegates call back into To*ParameterDescription, which is what makes this
    /// recursive.
    /// </summary>
    public static T GetOperationParameterDescription<T>(Func<Func<Guid>, string, string, VariableType, IList<ParameterMetadata>, bool, Type, T> creationFunc, Func<PropertyInfo, List<T>, T> descriptionCreationFuncFromProperty, Func<FieldInfo, List<T>, T> descriptionCreationFuncFromField, Func<Guid> id, string name, string displayName, Type sourceType, bool isMandatory, bool isReflectionOnly, Func<Type, PropertyInfo, bool> propertyCanBeUsed, Func<Type, FieldInfo, bool> fieldCanBeUsed, List<T> resolved) where T : ParameterMetadata
    {
        var type = GetVariableType(sourceType);
        switch (type)
        {
            case VariableType.Scalar: // Scalars
                // Scalars have no children and are returned directly.
                return creationFunc(id, name, displayName, VariableType.Scalar, new ParameterMetadata[] { }, isMandatory, sourceType);
            case VariableType.Table: // tables
                // Table nodes are created with mandatory false regardless of the isMandatory
                // argument.
                var tableDescription = creationFunc(id, name, displayName, VariableType.Table, GetTableParameterDescriptions(creationFunc, descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, sourceType, propertyCanBeUsed, fieldCanBeUsed, resolved), false, sourceType);
                if (sourceType.IsArray)
                {
                    // For arrays, the element type names the rows. Example: Person[] gives the
                    // full name of Person.
                    tableDescription.DotNetTypeNameOfInnerType = sourceType.GetElementType().FullName;
                }
                else if (sourceType.GetInterface(typeof(IEnumerable<>).Name) != null)
                {
                    // The lookup uses the name "IEnumerable`1". Example: List<string> resolves to
                    // IEnumerable<string>, so the inner type is System.String.
                    tableDescription.DotNetTypeNameOfInnerType = sourceType.GetInterface(typeof(IEnumerable<>).Name).GetGenericArguments()[0].FullName;
                }
                else
                {
                    // Reached when the type implements no IEnumerable`1 interface but was still
                    // classified as Table. An example is IEnumerable<T> itself, which GetInterface
                    // does not return for its own type, so its first generic argument is used.
                    tableDescription.DotNetTypeNameOfInnerType = sourceType.GetGenericArguments()[0].FullName;
                }
                return tableDescription;
            default:
                // Key and Value both receive the same id function and are built with mandatory
                // false. Each one's children are the public members of the corresponding generic
                // argument.
                if (sourceType.IsGenericType && sourceType.GetGenericTypeDefinition() == typeof(KeyValuePair<,>)) // Dictionaries
                {
                    var arguments = sourceType.GetGenericArguments();
                    var key = creationFunc(id, "Key", "Key", GetVariableType(arguments[0]),GetPropertiesAndFieldsAsOperationParameterDescription(arguments[0], descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, propertyCanBeUsed, fieldCanBeUsed, resolved).ToList(), false, arguments[0]);
                    var val = creationFunc(id, "Value", "Value", GetVariableType(arguments[1]),GetPropertiesAndFieldsAsOperationParameterDescription(arguments[1], descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, propertyCanBeUsed, fieldCanBeUsed, resolved).ToList(), false, arguments[1]);
                    return creationFunc(id, name, displayName, type, new ParameterMetadata[] { key, val }, isMandatory, sourceType);
                }
                // Complex types
                if (isReflectionOnly)
                {
                    // When the member is marked reflection-only, the type is described without
                    // walking its members, leaving an empty child list.
                    return creationFunc(id, name, displayName, type, new List<ParameterMetadata>(), isMandatory, sourceType);
                }
                else
                {
                    return creationFunc(id, name, displayName, type, GetPropertiesAndFieldsAsOperationParameterDescription(sourceType, descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, propertyCanBeUsed, fieldCanBeUsed, resolved).ToList(), isMandatory, sourceType);
                }
        }
    }

    /// <summary>
    /// Used by the input path so that only settable and readable properties become input members.
    /// </summary>
    public static bool CanReadAndWrite(PropertyInfo p)
    {
        return p.CanRead && p.CanWrite;
    }

    /// <summary>
    /// Decides whether a member type can appear as an input. The order matters: the interface
    /// rejection comes before the array check and the constructor check.
    /// </summary>
    public static bool TypeCanBeUsedAsInput(Type type)
    {
        // are we looking at a primitive type?
        if (simpleTypes.Contains(type))
        {
            return true;
        }

        if (type.IsPrimitive)
        {
            return true;
        }

        if (type.IsInterface)
            return false; // this is currently not supported since there is no new-method for interfaces.

        // are we dealing with an array of supported types?
        if (type.IsArray)
        {
            // Arrays are judged by their element type. Example: string[] is accepted because
            // string is in simpleTypes.
            return TypeCanBeUsedAsInput(type.GetElementType());
        }

        // Streams
        if (type == typeof(Stream) || type.IsSubclassOf(typeof(Stream)))
        {
            return true;
        }

        // Key value pair
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
        {
            return true;
        }

        // system spec typen https://msdn.microsoft.com/en-us/library/system.activator.createinstance(v=vs.110).aspx#Anchor_2
        // 1. värdetyp, 2. har no-paramconstructor

        return type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null;
    }

    /// <summary>
    /// Classifies a type as Scalar, Table or ComplexNoTable. The checks run in order, and the first
    /// match wins. The scalar tests must precede the IEnumerable&lt;&gt; test, because string and
    /// other enumerable types would otherwise become tables.
    /// </summary>
    public static VariableType GetVariableType(Type type)
    {
        if (simpleTypes.Contains(type))
        {
            return VariableType.Scalar;
        }

        if (type.IsEnum)
        {
            return VariableType.Scalar;
        }

        if (type.IsPrimitive)
            return VariableType.Scalar;

        // Streams
        if (type == typeof(Stream) || type.IsSubclassOf(typeof(Stream)))
        {
            return VariableType.Scalar;
        }
        // Compared by full name, so no reference to the JSON library's type is needed here.
        if (type.FullName == "Newtonsoft.Json.Linq.JObject")
        {
            return VariableType.Scalar;
        }
        // A substring test, so any type whose full name contains this text is treated as a scalar.
        if (type.FullName.Contains("Microsoft.OData.Edm.Date"))
        {
            return VariableType.Scalar;
        }
        if (type.FullName.Contains("Microsoft.OData.Edm.TimeOfDay"))
        {
            return VariableType.Scalar;
        }


        // Any type that implements IEnumerable<T> counts as a table. This includes dictionaries,
        // which implement IEnumerable<KeyValuePair<K,V>>.
        if (type.GetInterface(typeof(IEnumerable<>).Name) != null) // non-generic extensions
        {
            return VariableType.Table;
        }
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
        {
            // KeyValuePair is a struct, so it never reaches the IsClass branch. It is handled here
            // as a two-member complex type.
            return VariableType.ComplexNoTable;
        }
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
        {
            return VariableType.Table;
        }
        else if (type == typeof(object))
        {
            // Plain object has no members worth expanding, so it is treated as a single value.
            return VariableType.Scalar; 
        }
        else if (type.IsClass)
        {
            return VariableType.ComplexNoTable;
        }
        // Nullable yikes, https://msdn.microsoft.com/en-us/library/bda3h770(v=vs.110).aspx
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            // Nullable<T> is a struct, so it skips IsClass and is classified by its underlying
            // type. Example: int? unwraps to int and returns Scalar.
            return GetVariableType(Nullable.GetUnderlyingType(type));
        }

        if (type.IsValueType)
        {
            // Any other struct is expanded member by member.
            return VariableType.ComplexNoTable;
        }

        // Reached for types that are neither classes nor value types. An example is an interface
        // such as IDisposable that does not implement IEnumerable<T>.
        throw new NotSupportedException("Type not understood (" + type.Name + ")");
    }

    /// <summary>
    /// Builds a help link from the method outward through its declaring types. Each
    /// HelpLinkAttribute with AppendToParent true contributes a fragment, and the walk stops at the
    /// first one with AppendToParent false. Fragments are collected innermost first, then reversed
    /// and joined with no separator. Example: outer class "a/" (AppendToParent false), nested class
    /// "b/" (true), method "c" (true) gives "a/b/c". With no attribute anywhere the result is null.
    /// </summary>
    public static string GetHelpLink(MethodInfo method)
    {
        List<string> hits = new List<string>();
        HelpLinkAttribute attr = method.GetCustomAttribute<HelpLinkAttribute>();

        if (attr != null && !attr.AppendToParent)
        {
            // A method-level link that does not append to its parent is returned alone, and
            // declaring types are ignored.
            return attr.HelpLink;
        }
        if (attr != null)
        {
            hits.Add(attr.HelpLink);
        }

        // The loop follows DeclaringType, so it climbs through nesting classes, not base classes.
        for (Type t = method.DeclaringType; t != null; t = t.DeclaringType)
        {
            attr = t.GetCustomAttribute<HelpLinkAttribute>();
            if (attr != null && !attr.AppendToParent)
            {
                hits.Add(attr.HelpLink);
                hits.Reverse();
                return string.Join("", hits);
            }

            if (attr != null)
            {
                hits.Add(attr.HelpLink);
            }
        }
        
        // Reached when no non-appending attribute was found. The appending fragments collected so
        // far are still joined.
        if (hits.Any())
        {
            hits.Reverse();
            return string.Join("", hits);
        }

        return null;
    }

    /// <summary>
    /// The field conversions run immediately, because of the inner ToList, and therefore update
    /// resolved before any property is converted. The property half stays deferred until the caller
    /// enumerates. In the result, properties still come first. Union drops entries that compare
    /// equal.
    /// </summary>
    public static IEnumerable<ParameterMetadata> GetPropertiesAndFieldsAsOperationParameterDescription<T>(Type t, Func<PropertyInfo, List<T>, T> descriptionCreationFuncFromProperty, Func<FieldInfo, List<T>, T> descriptionCreationFuncFromField, Func<Type, PropertyInfo, bool> propertyCanBeUsed, Func<Type, FieldInfo, bool> fieldCanBeUsed, List<T> resolved)
        where T : ParameterMetadata
    {
        var flags = BindingFlags.Public | BindingFlags.Instance;
        return t.GetProperties(flags).Where(p => propertyCanBeUsed(t, p)).Select(p => descriptionCreationFuncFromProperty(p, resolved))
                .Union(t.GetFields(flags).Where(f => fieldCanBeUsed(t, f)).Select(field => descriptionCreationFuncFromField(field, resolved)).ToList());
    }

    /// <summary>
    /// Overload taking the collection type itself. It resolves the element type and delegates to
    /// the overload below, whose parameter order differs: the element Type comes after the filters.
    /// </summary>
    public static IList<ParameterMetadata> GetTableParameterDescriptions<T>(Func<Func<Guid>, string, string, VariableType, IList<ParameterMetadata>, bool, Type, T> creationFunc, Func<PropertyInfo, List<T>, T> descriptionCreationFuncFromProperty, Func<FieldInfo, List<T>, T> descriptionCreationFuncFromField, Type type, Func<Type, PropertyInfo, bool> propertyCanBeUsed, Func<Type, FieldInfo, bool> fieldCanBeUsed, List<T> resolved)
        where T : ParameterMetadata
    {
        // A single Guid captured here, so the "value" node below has a stable identifier.
        var id = Guid.NewGuid();
        if (type.IsArray)
        {
            // Example: int[] has a primitive element, so the table gets one mandatory "value"
            // child of type int and no member expansion.
            if (simpleTypes.Contains(type.GetElementType()) || type.GetElementType().IsPrimitive || type.IsEnum)
            {
                var desc = creationFunc(() => id, "value", "value", VariableType.Scalar, new ParameterMetadata[] { }, true, type.GetElementType());
                if (type.IsEnum && desc is InputParameterMetadata parameterMetadata)
                    parameterMetadata.AllowedValues = Enum.GetNames(type);
                return new ParameterMetadata[] { desc };
            }
        }

        // Example: Person[] is not simple, so its IEnumerable<Person> interface yields Person as
        // the element type.
        if (type.GetInterface(typeof(IEnumerable<>).Name) != null) // non-generic extensions
        {
            var genType = type.GetInterface(typeof(IEnumerable<>).Name).GetGenericArguments()[0];
            return ConvertFromType.GetTableParameterDescriptions(creationFunc, descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, propertyCanBeUsed, fieldCanBeUsed, genType, resolved);
        }
        else
        {
            var genType = type.GetGenericArguments()[0];
            return ConvertFromType.GetTableParameterDescriptions(creationFunc, descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, propertyCanBeUsed, fieldCanBeUsed, genType, resolved);
        }
    }

    /// <summary>
    /// Describes the columns of a table whose rows are of genType. Each node created here gets an
    /// id function that returns a new Guid on every call.
    /// </summary>
    public static IList<ParameterMetadata> GetTableParameterDescriptions<T>(Func<Func<Guid>, string, string, VariableType, IList<ParameterMetadata>, bool, Type, T> creationFunc, Func<PropertyInfo, List<T>, T> descriptionCreationFuncFromProperty, Func<FieldInfo, List<T>, T> descriptionCreationFuncFromField, Func<Type, PropertyInfo, bool> propertyCanBeUsed, Func<Type, FieldInfo, bool> fieldCanBeUsed, Type genType, List<T> resolved)
        where T : ParameterMetadata
    {
        Func<Guid> id = () => Guid.NewGuid();
        if (simpleTypes.Contains(genType) || genType.IsPrimitive || genType.IsEnum)
        {
            // Simple, primitive or enum rows become a single scalar "value" column. For input
            // metadata of an enum type, the enum names are added as allowed values.
            var valueDescription = creationFunc(id, "value", "value", VariableType.Scalar, new ParameterMetadata[] { }, true, genType);
            valueDescription.DotNetTypeNameOfInnerType = genType.FullName;
            if (genType.IsEnum && valueDescription is InputParameterMetadata parameterMetadata)
                parameterMetadata.AllowedValues = Enum.GetNames(genType);
            return new ParameterMetadata[] { valueDescription };
        }
        else if (genType.IsGenericType && genType.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            // Nullable rows are also one scalar column. The inner type name keeps the Nullable
            // wrapper's full name.
            var valueDescription = creationFunc(id, "value", "value", VariableType.Scalar, new ParameterMetadata[] { }, true, genType);
            valueDescription.DotNetTypeNameOfInnerType = genType.FullName;
            return new ParameterMetadata[] { valueDescription };
        }
        else if (genType.GetInterface(typeof(IEnumerable<>).Name) != null || genType.IsGenericType && genType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
        {
            // Nested collections become a "table" column. Example: List<List<int>> gives a "table"
            // child whose own child is the int "value" column, produced through the first
            // overload.
            var tableDescription = creationFunc(id, "table", "table", VariableType.Table, GetTableParameterDescriptions(creationFunc, descriptionCreationFuncFromProperty, descriptionCreationFuncFromField, genType, propertyCanBeUsed, fieldCanBeUsed, resolved), true, genType);
            tableDescription.DotNetTypeNameOfInnerType = genType.FullName;
            return new ParameterMetadata[] { tableDescription };
        }
        else if (genType.IsGenericType && genType.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
        {
            // Rows that are key/value pairs yield two columns, Key and Value, each expanded from
            // its generic argument.
            var arguments = genType.GetGenericArguments();
            var key = creationFunc(id, "Key", "Key", GetVariableType(arguments[0]), GetPropertiesAndFieldsAsOperationParameterDescription(arguments[0], descriptionCreationFuncFromProperty, descriptionCreationFuncFromField,propertyCanBeUsed, fieldCanBeUsed, resolved).ToList(), false, arguments[0]);
            var val = creationFunc(id, "Value", "Value", GetVariableType(arguments[1]), GetPropertiesAndFieldsAsOperationParameterDescription(arguments[1], descriptionCreationFuncFromProperty, descriptionCreationFuncFromField,propertyCanBeUsed, fieldCanBeUsed, resolved).ToList(), false, arguments[1]);
            return new ParameterMetadata[] { key, val };
        }
        else
        {
            //Complex
            List<ParameterMetadata> fields = new List<ParameterMetadata>();
            // Unlike GetPropertiesAndFieldsAsOperationParameterDescription, properties are
            // converted before fields here, and duplicates are not removed.
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            var properties = genType.GetProperties(flags);
            foreach (var memberInfo in properties.Where(p => propertyCanBeUsed(genType, p)))
            {
                fields.Add(descriptionCreationFuncFromProperty(memberInfo, resolved));
            }
            var members = genType.GetFields(flags);
            foreach (var memberInfo in members.Where(f => fieldCanBeUsed(genType, f)))
            {
                fields.Add(descriptionCreationFuncFromField(memberInfo, resolved));
            }
            return fields;
        }
    }



    /// <summary>
    /// When no attribute is present, the method is assumed to have side effects.
    /// </summary>
    [DebuggerStepThrough]
    public static bool GetHasSideEffects(MethodInfo method)
    {
        return (method.GetCustomAttributes<HasSideEffectsAttribute>().FirstOrDefault()?.HasSideEffects).GetValueOrDefault(true);
    }

    /// <summary>
    /// True merely when the attribute is present. Its Mapping value is read separately by
    /// GetConfigurationMapping.
    /// </summary>
    [DebuggerStepThrough]
    public static bool GetCanBeConfigurationReference(MemberInfo member)
    {
        return member.GetCustomAttributes<ConfigurationMappingAttribute>().Any();
    }

    [DebuggerStepThrough]
    public static bool GetCanBeConfigurationReference(ParameterInfo member)
    {
        return member.GetCustomAttributes<ConfigurationMappingAttribute>().Any();
    }

    [DebuggerStepThrough]
    public static string GetConfigurationMapping(MemberInfo member)
    {
        return member.GetCustomAttributes<ConfigurationMappingAttribute>().FirstOrDefault()?.Mapping;
    }

    [DebuggerStepThrough]
    public static string GetConfigurationMapping(ParameterInfo member)
    {
        return member.GetCustomAttributes<ConfigurationMappingAttribute>().FirstOrDefault()?.Mapping;
    }

    [DebuggerStepThrough]
    public static string GetConfigurationControl(MethodInfo member)
    {
        return member.GetCustomAttributes<ConfigurationControlAttribute>().FirstOrDefault()?.ConfigurationControl;
    }

    [DebuggerStepThrough]
    public static string GetOperationTypeName(MethodInfo member)
    {
        return member.GetCustomAttributes<OperationTypeNameAttribute>().FirstOrDefault()?.OperationTypeName;
    }

    /// <summary>
    /// None is returned when the attribute is absent.
    /// </summary>
    [DebuggerStepThrough]
    public static IteratorOptions GetDefaultIteratorOptions(MethodInfo member)
    {
        return (member.GetCustomAttributes<DefaultIteratorOptionsAttribute>().FirstOrDefault()?.Options).GetValueOrDefault(IteratorOptions.None);
    }

    [DebuggerStepThrough]
    public static IteratorOptions GetAvailableIteratorOptions(MethodInfo member)
    {
        return (member.GetCustomAttributes<AvailableIteratorOptionsAttribute>().FirstOrDefault()?.Options).GetValueOrDefault(IteratorOptions.None);
    }

    /// <summary>
    /// Without the attribute the mode is Authored. ToInputParameterDescription relies on this to
    /// detect members with no explicit mode.
    /// </summary>
    [DebuggerStepThrough]
    public static RuntimeMode GetDefaultRuntimeValueMapping(MemberInfo member)
    {
        return member.GetCustomAttributes<DefaultRuntimeModeAttribute>().FirstOrDefault()?.RuntimeMode ?? RuntimeMode.Authored;
    }

    [DebuggerStepThrough]
    public static RuntimeMode GetDefaultRuntimeValueMapping(ParameterInfo member)
    {
        return member.GetCustomAttributes<DefaultRuntimeModeAttribute>().FirstOrDefault()?.RuntimeMode ?? RuntimeMode.Authored;
    }

    /// <summary>
    /// An explicit attribute wins. Otherwise Nullable&lt;T&gt; properties are optional and
    /// everything else, including reference types such as string, is mandatory.
    /// </summary>
    [DebuggerStepThrough]
    public static bool GetIsMandatory(PropertyInfo p)
    {
        var attr = p.GetCustomAttribute<IsMandatoryAttribute>();
        if (attr != null)
            return attr.IsMandatory;
        
        //We try to find this out ourselves:
        if (p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
            return false;
        
        return true; //Everything else is true
    }

    /// <summary>
    /// Example: an enum Color { Red, Green } property with no ValidValueAttribute yields
    /// ["Red","Green"]. The same applies to Color?. Once any ValidValueAttribute is present, only
    /// the attribute values are used. The result is never null; with neither an enum nor attributes
    /// it is an empty array.
    /// </summary>
    [DebuggerStepThrough]
    public static string[] GetAllowedValue(PropertyInfo p)
    {
        if (p.PropertyType.IsEnum && !p.GetCustomAttributes<ValidValueAttribute>().Any())
            return Enum.GetNames(p.PropertyType);
        else if (p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>) && !p.GetCustomAttributes<ValidValueAttribute>().Any() && Nullable.GetUnderlyingType(p.PropertyType) is Type t && t.IsEnum)
            return Enum.GetNames(t);

        return p.GetCustomAttributes<ValidValueAttribute>().Select(s => s.Value).ToArray();
    }
    [DebuggerStepThrough]
    public static string[] GetAllowedValue(FieldInfo p)
    {
        if (p.FieldType.IsEnum && !p.GetCustomAttributes<ValidValueAttribute>().Any())
            return Enum.GetNames(p.FieldType);
        else if (p.FieldType.IsGenericType && p.FieldType.GetGenericTypeDefinition() == typeof(Nullable<>) && !p.GetCustomAttributes<ValidValueAttribute>().Any() && Nullable.GetUnderlyingType(p.FieldType) is Type t && t.IsEnum)
            return Enum.GetNames(t);

        return p.GetCustomAttributes<ValidValueAttribute>().Select(s => s.Value).ToArray();
    }

    [DebuggerStepThrough]
    public static string[] GetAllowedValue(ParameterInfo p)
    {
        if (p.ParameterType.IsEnum && !p.GetCustomAttributes<ValidValueAttribute>().Any())
            return Enum.GetNames(p.ParameterType);
        else if (p.ParameterType.IsGenericType && p.ParameterType.GetGenericTypeDefinition() == typeof(Nullable<>) && !p.GetCustomAttributes<ValidValueAttribute>().Any() && Nullable.GetUnderlyingType(p.ParameterType) is Type t && t.IsEnum)
            return Enum.GetNames(t);

        return p.GetCustomAttributes<ValidValueAttribute>().Select(s => s.Value).ToArray();
    }

    [DebuggerStepThrough]
    public static bool GetIsMandatory(FieldInfo p)
    {
        var attr = p.GetCustomAttribute<IsMandatoryAttribute>();
        if (attr != null)
            return attr.IsMandatory;
        
        //We try to find this out ourselves:
        if (p.FieldType.IsGenericType && p.FieldType.GetGenericTypeDefinition() == typeof(Nullable<>))
            return false;
        
        return true; //Everything else is true
    }
    
    /// <summary>
    /// Parameters add one rule over properties: a parameter with a C# default value is optional.
    /// </summary>
    [DebuggerStepThrough]
    public static bool GetIsMandatory(ParameterInfo p)
    {
        var attr = p.GetCustomAttribute<IsMandatoryAttribute>();
        if (attr != null)
            return attr.IsMandatory;
        
        //We try to find this out ourselves:
        if (p.ParameterType.IsGenericType && p.ParameterType.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            return false;
        }

        return !p.IsOptional;
    }

    /// <summary>
    /// Returns an empty string, not null, when no pattern is declared.
    /// </summary>
    [DebuggerStepThrough]
    public static string GetValidationPattern(ParameterInfo parameterInfo)
    {
        return parameterInfo.GetCustomAttributes<ParameterPatternAttribute>().FirstOrDefault()?.Pattern ?? string.Empty;
    }

    /// <summary>
    /// Priority: ParameterDisplayNameAttribute, then the standard DisplayNameAttribute, then the
    /// member name.
    /// </summary>
    [DebuggerStepThrough]
    public static string GetDisplayName(MemberInfo member)
    {
        return member.GetCustomAttributes<ParameterDisplayNameAttribute>().FirstOrDefault()?.DisplayName ?? member.GetCustomAttributes<DisplayNameAttribute>().FirstOrDefault()?.DisplayName ?? member.Name;
    }
    /// <summary>
    /// Without an attribute each call yields a new Guid, so callers that need the same id twice
    /// must store it.
    /// </summary>
    [DebuggerStepThrough]
    public static Guid GetInputId(ParameterInfo parameterInfo)
    {
        return parameterInfo.GetCustomAttributes<InputParameterAttribute>().FirstOrDefault()?.Id ?? Guid.NewGuid();
    }
    [DebuggerStepThrough]
    public static int GetOrder(ParameterInfo parameterInfo)
    {
        return parameterInfo.GetCustomAttributes<InputParameterAttribute>().FirstOrDefault()?.Order ?? 0;
    }
    [DebuggerStepThrough]
    public static Guid GetInputId(MemberInfo parameterInfo)
    {
        return parameterInfo.GetCustomAttributes<InputParameterAttribute>().FirstOrDefault()?.Id ?? Guid.NewGuid();
    }
    /// <summary>
    /// An input attribute's order takes precedence over an output attribute's order. Without
    /// either, the order is 0.
    /// </summary>
    [DebuggerStepThrough]
    public static int GetOrder(MemberInfo parameterInfo)
    {
        return parameterInfo.GetCustomAttributes<InputParameterAttribute>().FirstOrDefault()?.Order ?? parameterInfo.GetCustomAttributes<OutputParameterAttribute>().FirstOrDefault()?.Order ?? 0;
    }
    [DebuggerStepThrough]
    public static Guid GetOutputId(MemberInfo parameterInfo)
    {
        return parameterInfo.GetCustomAttributes<OutputParameterAttribute>().FirstOrDefault()?.Id ?? Guid.NewGuid();
    }
    /// <summary>
    /// Unlike the MemberInfo overload, the standard DisplayNameAttribute is not consulted here.
    /// </summary>
    [DebuggerStepThrough]
    public static string GetDisplayName(ParameterInfo parameterInfo)
    {
        var attr = parameterInfo.GetCustomAttributes<ParameterDisplayNameAttribute>().FirstOrDefault();
        if (attr != null)
        {
            return attr.DisplayName;
        }
        return parameterInfo.Name;
    }
    /// <summary>
    /// The caller's defaultName takes precedence over the type name when no DisplayNameAttribute is
    /// present.
    /// </summary>
    [DebuggerStepThrough]
    public static string GetDisplayName(Type type, string defaultName = null)
    {
        var attr = type.GetCustomAttributes<DisplayNameAttribute>().FirstOrDefault();
        if (attr != null)
        {
            return attr.DisplayName;
        }
        return defaultName ?? type.Name;
    }

    [DebuggerStepThrough]
    public static bool GetIsPassword(MemberInfo propertyInfo)
    {
        return propertyInfo.GetCustomAttribute<PasswordPropertyTextAttribute>() != null;
    }

    [DebuggerStepThrough]
    public static bool GetIsPassword(ParameterInfo parameterInfo)
    {
        return parameterInfo.GetCustomAttribute<PasswordPropertyTextAttribute>() != null;
    }

    /// <summary>
    /// A C# default value takes precedence over DefaultValueAttribute. Example: int x = 3 gives
    /// "3", while string s = null gives an empty string. A parameter with neither gives null.
    /// </summary>
    [DebuggerStepThrough]
    public static string GetDefaultValue(ParameterInfo parameterInfo)
    {
        if (parameterInfo.HasDefaultValue)
        {
            return parameterInfo.DefaultValue?.ToString() ?? string.Empty;
        }

        var attributes = parameterInfo.GetCustomAttributes<DefaultValueAttribute>().ToArray();
        if (!attributes.Any())
        {
            return null;
        }

        return attributes.First().Value?.ToString();
    }

    /// <summary>
    /// Null both when no attribute is present and when the attribute's value is null. Only the
    /// first attribute is used.
    /// </summary>
    [DebuggerStepThrough]
    public static string GetDefaultValue(PropertyInfo propertyInfo)
    {
        var attributes = propertyInfo.GetCustomAttributes<DefaultValueAttribute>().ToArray();

        if (!attributes.Any())
        {
            return null;
        }

        return attributes.First().Value?.ToString();
    }

    [DebuggerStepThrough]
    public static string GetDefaultValue(FieldInfo fieldInfo)
    {
        var attributes = fieldInfo.GetCustomAttributes<DefaultValueAttribute>().ToArray();
        if (!attributes.Any())
        {
            return null;
        }

        return attributes.First().Value?.ToString();
    }

    [DebuggerStepThrough]
    public static bool GetIsTrigger(MethodInfo p)
    {
        return p.GetCustomAttribute<TriggerAttribute>() != null;
    }
    /// <summary>
    /// True only when the attribute is present and IsOmitted is true. An attribute with IsOmitted
    /// false counts as absent.
    /// </summary>
    [DebuggerStepThrough]
    public static bool GetIsOmittedByDefault(MemberInfo p)
    {
        return p.GetCustomAttributes<IsOmittedByDefaultAttribute>().FirstOrDefault() is IsOmittedByDefaultAttribute { IsOmitted: true };
    }

    /// <summary>
    /// Same pattern as GetIsOmittedByDefault: the attribute must be present with IsHidden true.
    /// </summary>
    [DebuggerStepThrough]
    public static bool GetIsHidden(MemberInfo p)
    {
        return p.GetCustomAttributes<IsHiddenAttribute>().FirstOrDefault() is IsHiddenAttribute { IsHidden: true };
    }

    /// <summary>
    /// Only the presence of ReflectionOnlyAttribute matters. When true,
    /// GetOperationParameterDescription skips member expansion for complex types.
    /// </summary>
    [DebuggerStepThrough]
    public static bool GetIsReflectionOnly(ParameterInfo p)
    {
        var attr = p.GetCustomAttributes<ReflectionOnlyAttribute>().FirstOrDefault();
        return attr != null;
    }
    [DebuggerStepThrough]
    public static bool GetIsReflectionOnly(MemberInfo p)
    {
        var attr = p.GetCustomAttributes<ReflectionOnlyAttribute>().FirstOrDefault();
        return attr != null;
    }
    [DebuggerStepThrough]
    public static bool GetIsReflectionOnly(Type type)
    {
        var attr = type.GetCustomAttributes<ReflectionOnlyAttribute>().FirstOrDefault();
        return attr != null;
    }
}
