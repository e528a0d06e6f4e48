/*
 * Converts .NET types and runtime values into the workflow engine's data model.
 * TypeToWorkflowVariable turns a Type into a variable shape: a simple variable, a table, or a
 * record. It recurses over the type's properties and fields. ObjectToTrinket turns a value and its
 * declared type into a Trinket, building tables through the supplied ITableTrinketFactory and
 * stream content through the ITreasurer. Both methods test type categories in a fixed order, so
 * the first matching branch wins, and both throw NotSupportedException when no branch applies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine
{
    /// <summary>
    /// Has no instance state. Both conversions are static and read only the two static readonly
    /// type collections.
    /// </summary>
    public class EngineConverter
    {
        #region TypeToVariable

        /// <summary>
        /// Lookup is by exact type, so the typeof(Enum) key matches only Enum itself and not a
        /// concrete enum; those fall through to the IsEnum check. A void type yields null, meaning
        /// no variable is created.
        /// </summary>
        static readonly Dictionary<Type, Func<string, WorkflowVariable>> variableConverts = new Dictionary<Type, Func<string, WorkflowVariable>>()
        { 
            { typeof(void), name => null },
            { typeof(bool), name => new SimpleVariable(name) }, 
            { typeof(byte), name => new SimpleVariable(name) }, 
            { typeof(short), name => new SimpleVariable(name) }, 
            { typeof(int), name => new SimpleVariable(name) }, 
            { typeof(long), name => new SimpleVariable(name) }, 
            { typeof(decimal), name => new SimpleVariable(name) }, 
            { typeof(float), name => new SimpleVariable(name) }, 
            { typeof(double), name => new SimpleVariable(name) }, 
            { typeof(char), name => new SimpleVariable(name) }, 
            { typeof(string), name => new SimpleVariable(name) }, 
            { typeof(Guid), name => new SimpleVariable(name) }, 
            { typeof(DateTime), name => new SimpleVariable(name) }, 
            { typeof(Enum), name => new SimpleVariable(name) }, 
        };

        /// <summary>
        /// Exact-match types are resolved first, then enums, streams and primitive arrays; after
        /// that come generic sequences, tasks, other arrays, classes, nullables and structs, in
        /// that order. For example, int[] gives a TableVariable with a single "value" column, while
        /// List&lt;Customer&gt; gives a TableVariable with one column per Customer property, each
        /// typed recursively.
        /// </summary>
        public static WorkflowVariable TypeToWorkflowVariable(Type type, string name)
        {
            if (variableConverts.ContainsKey(type))
                return variableConverts[type](name);
            else if (type.IsEnum)
                return new SimpleVariable(name);
            else if (type == typeof(Stream) || type.IsSubclassOf(typeof(Stream)))
                return new SimpleVariable(name);
            else if (type.IsArray && type.GetElementType().IsPrimitive)
                return new TableVariable(name, new string[] { "value" });
            else if (type == typeof(string[]))
                return new TableVariable(name, new string[] { "value" });
            else
            {
                // The lookup is by the name "IEnumerable`1", so it finds any closed IEnumerable<T>
                // the type implements. For an interface type that is itself IEnumerable<T> it
                // returns null, which is why a later branch handles that case. If a type
                // implements IEnumerable<T> for two different T, this call throws
                // AmbiguousMatchException.
                Type interfaceType = type.GetInterface(typeof(IEnumerable<>).Name);
                // Primitive element types such as int or char collapse to a single "value" column.
                // Other element types contribute their public properties as typed columns.
                if (interfaceType != null && interfaceType.GetGenericArguments()[0].IsPrimitive)
                    return new TableVariable(name, new string[] { "value" });
                else if (interfaceType != null)
                    return new TableVariable(name, interfaceType.GetGenericArguments()[0].GetProperties().Select<PropertyInfo, WorkflowVariable>(p => TypeToWorkflowVariable(p.PropertyType, p.Name)));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    return new TableVariable(name, type.GetGenericArguments()[0].GetProperties().Select<PropertyInfo, WorkflowVariable>(p => TypeToWorkflowVariable(p.PropertyType, p.Name)));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                    return TypeToWorkflowVariable(type.GetGenericArguments()[0], name);
                else if (type == typeof(Task))
                    return new SimpleVariable(name);
                else if (type.IsArray)
                    return new TableVariable(name, type.GetElementType().GetProperties().Select<PropertyInfo, WorkflowVariable>(p => TypeToWorkflowVariable(p.PropertyType, p.Name)));
                else if (type.IsClass)
                    return new RecordVariable(name,
                        type.GetPublicInstanceProperties().Select<PropertyInfo, WorkflowVariable>(p => TypeToWorkflowVariable(p.PropertyType, p.Name))
                            .Union<WorkflowVariable>(type.GetPublicInstanceFields().Select<FieldInfo, WorkflowVariable>(m => TypeToWorkflowVariable(m.FieldType, m.Name))));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                    return TypeToWorkflowVariable(Nullable.GetUnderlyingType(type), name);
                else if (type.IsValueType)
                    return new RecordVariable(name,
                        type.GetPublicInstanceProperties().Select<PropertyInfo, WorkflowVariable>(p => TypeToWorkflowVariable(p.PropertyType, p.Name))
                            .Union<WorkflowVariable>(type.GetPublicInstanceFields().Select<FieldInfo, WorkflowVariable>(m => TypeToWorkflowVariable(m.FieldType, m.Name))));
                else
                    throw new NotSupportedException(string.Format("Type not convertable ({0})", type.Name));
            }
        }

        #endregion

        #region ObjectToTrinket

        /// <summary>
        /// A list of "simple" type, mostly  primitive types.
        /// </summary>
        static readonly List<Type> simpleTypes = new List<Type>()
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
            typeof(Enum),
        };

        /// <summary>
        /// A null value always becomes an empty StringTrinket, whatever the declared type.
        /// Otherwise branches are tried in order and the first match wins. For example, an int[]
        /// holding 1 and 2 becomes a table with a "value" column and two rows.
        /// </summary>
        public static Trinket ObjectToTrinket(Type type, object value, ITreasurer treasurer, ITableTrinketFactory tableFactory)
        {
            if (value == null)
                return new StringTrinket(string.Empty);
            else if (simpleTypes.Contains(type))
            {
                // Matches only the exact types in simpleTypes, so a concrete enum is not caught
                // here but by the IsEnum branch below.
                return SimpleTrinket.ConvertToTrinket(value);
            }
            else if (type.FullName == "Newtonsoft.Json.Linq.JObject" || type == typeof(object))
            {
                // JObject is matched by its full type name string, and both it and a plain object
                // are stored as their ToString text.
                return new StringTrinket(value.ToString());
            }
            else if (type.IsEnum)
            {
                return SimpleTrinket.ConvertToTrinket(value);
            }
            else if (type == typeof(Stream) || type.IsSubclassOf(typeof(Stream)))
            {
                // Stream content is handed to the treasurer. Any Stream subclass qualifies, not
                // only Stream itself.
                return BinaryStreamTrinket.FromStream(value as Stream, treasurer);
            }
            else if (type.IsArray && simpleTypes.Contains(type.GetElementType()))
            {
                // Each array element becomes one row holding a single cell in the "value" column.
                return tableFactory.CreateTableTrinket(new MemoryTableReader(
                    new List<string>() { "value" },
                    (value as Array).Cast<object>().Select(a => new TrinketRow(new SimpleTrinket[] { SimpleTrinket.ConvertToTrinket(a) })).ToList()),
                    new string[] { "value" });
            }
            else if (type.GetInterface(typeof(IEnumerable<>).Name) != null && type != typeof(string))
            {
                // The element type comes from the implemented IEnumerable<T>. For example,
                // Dictionary<string,string> yields KeyValuePair<string,string>.
                Type elementType = type.GetInterface(typeof(IEnumerable<>).Name).GetGenericArguments()[0];
                // Sequences of simple elements, such as List<int>, become a one-column "value"
                // table with a row per element.
                if (simpleTypes.Contains(elementType))
                {
                    return tableFactory.CreateTableTrinket(new MemoryTableReader(
                        new List<string>() { "value" },
                        (value as IEnumerable).Cast<object>().Select(a => new TrinketRow(new SimpleTrinket[] { SimpleTrinket.ConvertToTrinket(a) })).ToList()),
                        new string[] { "value" });
                }
                else if (elementType.GetInterface(typeof(IEnumerable<>).Name) != null)
                {
                    // Handles sequences of sequences, such as List<List<int>>. Each inner sequence
                    // is converted recursively by its runtime type, and the resulting trinket is
                    // stored as the single cell of its row.
                    return tableFactory.CreateTableTrinket(new MemoryTableReader(
                        new List<string>() { "value" },
                        (value as IEnumerable<object>).Cast<object>().Select(a => new TrinketRow(new Trinket[] { ObjectToTrinket(a.GetType(), a, treasurer, tableFactory) })).ToList()),
                        new string[] { "value" });
                }
                else
                {
                    // The element type's public properties become the table's column names and are
                    // reused below as the column list.
                    List<PropertyInfo> PropertyInfoCes = type.GetInterface(typeof(IEnumerable<>).Name).GetGenericArguments()[0].GetProperties().ToList();
                    // Element types without public properties, such as object, fall back to each
                    // element's ToString text in a "value" column.
                    if (PropertyInfoCes.Any() == false)
                    {
                        return tableFactory.CreateTableTrinket(new MemoryTableReader(
                            new List<string>() { "value" },
                            (value as IEnumerable).Cast<object>().Select(a => new TrinketRow(new SimpleTrinket[] { SimpleTrinket.ConvertToTrinket(a.ToString()) })).ToList()),
                            new string[] { "value" });
                    }
                    else if (elementType == typeof(KeyValuePair<string, string>))
                    {
                        // This branch covers Dictionary<string,string> and similar types. Column
                        // names come from the pair's properties, and each row holds the key and
                        // the value as string trinkets, in that order.
                        return tableFactory.CreateTableTrinket(new MemoryTableReader(
                            PropertyInfoCes.Select(p => p.Name),
                            (value as IEnumerable).Cast<KeyValuePair<string, string>>().Select(a => new TrinketRow(new StringTrinket[] { new StringTrinket(a.Key), new StringTrinket(a.Value) })).ToList()), 
                            PropertyInfoCes.Select(p => p.Name));
                    }
                    else
                    {
                        // Each element, reference or value type, is converted by its runtime type.
                        // A value that is not a sequence produces an empty table with the
                        // element's property columns.
                        return tableFactory.CreateTableTrinket(
                            new RecordTrinketEnumerableReader(
                            (value is IEnumerable ? (value as IEnumerable).Cast<object>().Select(v => TrinketConvert.Convert(ObjectToTrinket(v.GetType(), v, treasurer, tableFactory), typeof(RecordTrinket)) as RecordTrinket) : null) ?? Enumerable.Empty<RecordTrinket>(),
                            PropertyInfoCes.Select(p => p.Name)), PropertyInfoCes.Select(p => p.Name));
                    }
                }
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                // Reached when the declared type is the IEnumerable<T> interface itself, because
                // GetInterface found nothing for it above. Conversion matches the record-table
                // path: each element is converted by its runtime type and coerced to a
                // RecordTrinket, with the element's properties as columns.
                List<PropertyInfo> PropertyInfoCes = type.GetGenericArguments()[0].GetProperties().ToList();
                return tableFactory.CreateTableTrinket(
                    new RecordTrinketEnumerableReader(
                    (value is IEnumerable ? (value as IEnumerable).Cast<object>().Select(v => TrinketConvert.Convert(ObjectToTrinket(v.GetType(), v, treasurer, tableFactory), typeof(RecordTrinket)) as RecordTrinket) : null) ?? Enumerable.Empty<RecordTrinket>(),
                    PropertyInfoCes.Select(p => p.Name)), PropertyInfoCes.Select(p => p.Name));
            }
            else if (type.IsArray)
            {
                // The cast succeeds only for arrays whose elements are reference types, through
                // array covariance. A struct-element array yields null here and the method throws.
                object[] arrayValue = value as object[];
                if (arrayValue == null)
                    throw new NotSupportedException(string.Format("Type not convertable ({0})", type.Name));

                // Columns are the element type's public properties, even though each row is
                // converted separately.
                List<PropertyInfo> PropertyInfoCes = type.GetElementType().GetProperties().ToList();

                return tableFactory.CreateTableTrinket(
                    new RecordTrinketEnumerableReader(
                    arrayValue.Select<object, RecordTrinket>((v, i) => TrinketConvert.Convert(ObjectToTrinket(value.GetType(), arrayValue[i], treasurer, tableFactory), typeof(RecordTrinket)) as RecordTrinket),
                    PropertyInfoCes.Select(p => p.Name)), PropertyInfoCes.Select(p => p.Name));
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                // A boxed Nullable arrives as its underlying value, and null was already handled
                // at the top, so it converts as a simple value.
                return SimpleTrinket.ConvertToTrinket(value);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                // Reading Result through dynamic waits for the task to finish and then converts
                // the result using the task's declared result type.
                try
                {
                    return ObjectToTrinket(type.GetGenericArguments()[0], (value as dynamic).Result, treasurer, tableFactory);
                }
                catch
                {
                    // Any exception is swallowed and yields an empty StringTrinket. This includes
                    // a faulted or cancelled task and any failure while converting its result.
                    return new StringTrinket(string.Empty);
                }
            }
            else if ((type.IsClass || type.IsValueType) && type != typeof(string))
            {
                // Only readable properties are read. Each value is converted recursively by the
                // property's declared type, so a nested class becomes a nested RecordTrinket.
                var p = from a in type.GetPublicInstanceProperties()
                        where a.CanRead
                        select new KeyValuePair<string, Trinket>(a.Name, ObjectToTrinket(a.PropertyType, a.GetValue(value), treasurer, tableFactory));
                // Public fields are converted the same way, using each field's declared type.
                var f = from a in type.GetPublicInstanceFields()
                        select new KeyValuePair<string, Trinket>(a.Name, ObjectToTrinket(a.FieldType, a.GetValue(value), treasurer, tableFactory));

                // The record lists property entries first, then field entries, each keyed by its
                // member name.
                return new RecordTrinket(p.Union(f));
            }
            else
                throw new NotSupportedException(string.Format("Type not convertable ({0})", type.Name));
        }

        #endregion
    }
}
