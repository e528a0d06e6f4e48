/*
 * Describes .NET types as workflow variables and turns .NET values into Trinket values, each by
 * running the type through an ordered chain of checks where the first match wins.
 * TypeToWorkflowVariable looks only at the type: scalar-like types become SimpleVariable, arrays
 * and enumerables become TableVariable, and other classes and structs become RecordVariable,
 * recursing through member types. ObjectToTrinketAsync does the same for a value, storing streams
 * through the treasurer, building tables through the table factory, recursing into members and
 * items, and unwrapping Task results. Types that match no check throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine
{
    public class EngineConverter
    {
        /// <summary>
        /// Keyed by exact type, so the typeof(Enum) entry matches only Enum itself and never a
        /// concrete enum, which the IsEnum check below covers. void maps to a null variable.
        /// </summary>
        private static readonly Dictionary<Type, Func<string, WorkflowVariable>> VariableConverters = new Dictionary<Type, Func<string, WorkflowVariable>>()
        {
            {typeof(void), name => null},
            {typeof(bool), name => new SimpleVariable(name)},
            {typeof(byte), name => new SimpleVariable(name)},
            {typeof(short), name => new SimpleVariable(name)},
            {typeof(int), name => new SimpleVariable(name)},
            {typeof(long), name => new SimpleVariable(name)},
            {typeof(decimal), name => new SimpleVariable(name)},
            {typeof(float), name => new SimpleVariable(name)},
            {typeof(double), name => new SimpleVariable(name)},
            {typeof(char), name => new SimpleVariable(name)},
            {typeof(string), name => new SimpleVariable(name)},
            {typeof(Guid), name => new SimpleVariable(name)},
            {typeof(DateTime), name => new SimpleVariable(name)},
            {typeof(Enum), name => new SimpleVariable(name)}
        };

        /// <summary>
        /// Holds the same types as the converter keys and is checked with exact-type Contains in
        /// ObjectToTrinketAsync, so concrete enums and nullables are not found here.
        /// </summary>
        private static readonly List<Type> SimpleTypes = new List<Type>()
        {
            typeof(void), typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long), typeof(decimal), typeof(float), typeof(double), typeof(char), typeof(string), typeof(Guid), typeof(DateTime), typeof(Enum)
        };

        public static WorkflowVariable TypeToWorkflowVariable(Type type, string name)
        {
            // An exact hit ends the search, for example int gives a SimpleVariable and void gives
            // null.
            if (VariableConverters.TryGetValue(type, out var converter))
                return converter(name);

            if (type.IsEnum)
                return new SimpleVariable(name);

            // Any stream subtype, such as a MemoryStream, is described as one simple value.
            if (type == typeof(Stream) || type.IsSubclassOf(typeof(Stream)))
                return new SimpleVariable(name);

            // string is not primitive, so string[] is matched separately on the next check.
            if (type.IsArray && type.GetElementType().IsPrimitive)
                return new TableVariable(name, new[] { "value" });

            if (type == typeof(string[]))
                return new TableVariable(name, new[] { "value" });

            // The interface is found by its generic name, so for List<int> this yields
            // IEnumerable<int> and its single argument is the element type.
            var enumerableInterface = type.GetInterface(typeof(IEnumerable<>).Name);
            if (enumerableInterface != null && enumerableInterface.GetGenericArguments()[0].IsPrimitive)
                return new TableVariable(name, new[] { "value" });

            // Elements that are not primitive give one column per public property of the element
            // type, each described recursively; a list of a class with Id and Name gives those two
            // columns.
            if (enumerableInterface != null)
                return new TableVariable(name, enumerableInterface.GetGenericArguments()[0].GetProperties().Select(p => TypeToWorkflowVariable(p.PropertyType, p.Name)));

            // Reached only when the interface lookup above returned null, which covers a type that
            // is the bare IEnumerable<T> interface.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                return new TableVariable(name, type.GetGenericArguments()[0].GetProperties().Select(p => TypeToWorkflowVariable(p.PropertyType, p.Name)));

            // Task<T> is a class, so it must be unwrapped here before the IsClass check would
            // treat it as a record.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                return TypeToWorkflowVariable(type.GetGenericArguments()[0], name);

            if (type == typeof(Task))
                return new SimpleVariable(name);

            if (type.IsArray)
                return new TableVariable(name, type.GetElementType().GetProperties().Select(p => TypeToWorkflowVariable(p.PropertyType, p.Name)));

            // Public instance properties and fields both become members, each described from its
            // declared type.
            if (type.IsClass)
                return new RecordVariable(name, type.GetPublicInstanceProperties().Select(p => TypeToWorkflowVariable(p.PropertyType, p.Name))
                        .Union(type.GetPublicInstanceFields().Select(m => TypeToWorkflowVariable(m.FieldType, m.Name))));
            
            // Nullable<T> is a value type, so this must come before the IsValueType check; int? is
            // then described as int.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                return TypeToWorkflowVariable(Nullable.GetUnderlyingType(type), name);

            if (type.IsValueType)
                return new RecordVariable(name, type.GetPublicInstanceProperties().Select(p => TypeToWorkflowVariable(p.PropertyType, p.Name))
                        .Union(type.GetPublicInstanceFields().Select(m => TypeToWorkflowVariable(m.FieldType, m.Name))));

            // Interfaces that are not enumerable reach this point, since they are neither classes
            // nor value types.
            throw new NotSupportedException("Type not convertable (" + type.Name + ")");
        }

        /// <summary>
        /// type is the declared type; recursive calls on items pass the item's runtime type
        /// instead.
        /// </summary>
        public static async ValueTask<Trinket> ObjectToTrinketAsync(Type type, object value, ITreasurer treasurer, ITableTrinketFactory tableFactory)
        {
            // A null value becomes an empty string whatever the declared type, so a null record or
            // Task gives "" too.
            if (value == null)
                return StringTrinket.Create("");

            if (SimpleTypes.Contains(type))
                return SimpleTrinket.ConvertToTrinket(value);

            // JObject is compared by full name, so no Newtonsoft reference is needed; both it and
            // a value declared as object are stored as their ToString text.
            if (type.FullName == "Newtonsoft.Json.Linq.JObject" || type == typeof(object))
                return StringTrinket.Create(value.ToString());

            if (type.IsEnum)
                return SimpleTrinket.ConvertToTrinket(value);

            // Stream content is handed to BinaryStreamTrinket together with the treasurer.
            if (type == typeof(Stream) || type.IsSubclassOf(typeof(Stream)))
                return await BinaryStreamTrinket.FromStream(value as Stream, treasurer);

            // Gives a one-column "value" table with one row per element, so new[] {1, 2, 3} gives
            // three rows.
            if (type.IsArray && SimpleTypes.Contains(type.GetElementType()))
            {
                var wrapTable = await tableFactory.CreateTableTrinket(new MemoryTableReader(new List<string> { "value" }, (value as Array).Cast<object>().Select(a =>
                {
                    var kv = new[] { SimpleTrinket.ConvertToTrinket(a) };
                    return new TrinketRow(kv);
                }).ToList()), new string[] { "value" });

                return wrapTable;
            }

            // string is excluded because it implements IEnumerable<char>.
            if (type.GetInterface(typeof(IEnumerable<>).Name) != null && type != typeof(string))
            {
                var args = type.GetInterface(typeof(IEnumerable<>).Name).GetGenericArguments()[0];
                if (SimpleTypes.Contains(args))
                {
                    var wrapTable = await tableFactory.CreateTableTrinket(new MemoryTableReader(new List<string> { "value" }, (value as System.Collections.IEnumerable).Cast<object>().Select(a =>
                    {
                        var kv = new[] { SimpleTrinket.ConvertToTrinket(a) };
                        return new TrinketRow(kv);
                    }).ToList()), new string[] { "value" });

                    return wrapTable;
                }
                // Nested enumerables such as List<List<int>> give a one-column table whose cells
                // are tables built by recursion on each item's runtime type.
                if (args.GetInterface(typeof(IEnumerable<>).Name) != null)
                {
                    var records = new List<TrinketRow>();
                    foreach (var item in (IEnumerable<object>)value)
                    {
                        records.Add(new TrinketRow(new Trinket[] { await ObjectToTrinketAsync(item.GetType(), item, treasurer, tableFactory) }));
                    }
                    return await tableFactory.CreateTableTrinket(new MemoryTableReader(new List<string> { "value" }, records), new string[] { "value" });
                }

                var columns = type.GetInterface(typeof(IEnumerable<>).Name).GetGenericArguments()[0].GetProperties().ToList();
                // Element types with no public properties, such as a concrete enum, which
                // SimpleTypes does not hold, store each item's ToString text in the "value"
                // column.
                if (!columns.Any())
                {
                    var wrapTable = await tableFactory.CreateTableTrinket(new MemoryTableReader(new List<string> { "value" }, (value as System.Collections.IEnumerable).Cast<object>().Select(a =>
                    {
                        var kv = new[] { SimpleTrinket.ConvertToTrinket(a.ToString()) };
                        return new TrinketRow(kv);
                    }).ToList()), new string[] { "value" });

                    return wrapTable;
                }

                // Column names come from the struct's Key and Value properties, and each row's
                // cells are built Key first, then Value.
                if (args == typeof(KeyValuePair<string, string>))
                {
                    var wrapTableKVP = await tableFactory.CreateTableTrinket(new MemoryTableReader(columns.Select(p => p.Name), (value as System.Collections.IEnumerable).Cast<KeyValuePair<string, string>>().Select(a =>
                    {
                        var kv = new StringTrinket[]
                        {
                            StringTrinket.Create(a.Key),
                            StringTrinket.Create(a.Value)
                        };
                        return new TrinketRow(kv);
                    }).ToList()), columns.Select(p => p.Name));
                    return wrapTableKVP;
                }

                // Each item is converted by its runtime type and then converted to a
                // RecordTrinket; the columns still come from the declared element type's
                // properties.
                var rowEnumerable = (value as IEnumerable)!=null?await (value as IEnumerable).Cast<object>().SelectAsyncValue(async v => {
                    var t = ObjectToTrinketAsync(v.GetType(), v, treasurer, tableFactory);
                    return await TrinketConvert.ConvertAsync(await t, typeof(RecordTrinket)) as RecordTrinket;
                })?? Enumerable.Empty<RecordTrinket>(): Enumerable.Empty<RecordTrinket>();
                return await tableFactory.CreateTableTrinket(new RecordTrinketEnumerableReader(rowEnumerable, columns.Select(p => p.Name)), columns.Select(p => p.Name));
            }

            // Handles a declared type that is the IEnumerable<T> interface itself, which the
            // interface lookup above does not match.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                var rows = (value as IEnumerable)!=null? await (value as IEnumerable).Cast<object>().SelectAsyncValue(async v => {
                    var t = ObjectToTrinketAsync(v.GetType(), v, treasurer, tableFactory);
                    return await TrinketConvert.ConvertAsync(await t, typeof(RecordTrinket)) as RecordTrinket;
                }) ?? Enumerable.Empty<RecordTrinket>():Enumerable.Empty<RecordTrinket>();
                var columns = type.GetGenericArguments()[0].GetProperties().ToList();
                return await tableFactory.CreateTableTrinket(new RecordTrinketEnumerableReader(rows, columns.Select(p => p.Name)), columns.Select(p => p.Name));
            }

            if (type.IsArray)
            {
                // Through array covariance only arrays with reference-type elements pass this
                // pattern; arrays of structs throw here.
                if (!(value is object[] arrayValue))
                    throw new NotSupportedException("Type not convertable (" + type.Name + ")");

                var columns = type.GetElementType().GetProperties().ToList();
                var rows = await arrayValue.ToAsyncEnumerable().SelectAwait(async (v, i) => {
                    var t = ObjectToTrinketAsync(arrayValue.GetType(), arrayValue[i], treasurer, tableFactory);
                    return await TrinketConvert.ConvertAsync(await t, typeof(RecordTrinket)) as RecordTrinket;
                }).ToListAsync();
                return await tableFactory.CreateTableTrinket(new RecordTrinketEnumerableReader(rows, columns.Select(p => p.Name)), columns.Select(p => p.Name));
            }

            // A boxed nullable holds the underlying value, and null was already handled at the
            // top.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                return SimpleTrinket.ConvertToTrinket(value);

            // The Task is awaited through dynamic and the result is converted with T as its
            // declared type. Any exception from awaiting or converting yields an empty string.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                {
                    try
                    {
                        return await ObjectToTrinketAsync(type.GetGenericArguments()[0], await (dynamic)value, treasurer, tableFactory);
                    }
                    catch
                    {
                        return StringTrinket.Create(string.Empty);
                    }
                    
                }
            }

            // Readable public instance properties and public fields are converted by their
            // declared types, and entries whose trinket is null are dropped before the record is
            // built.
            if ((type.IsClass || type.IsValueType) && type != typeof(string))
            {
                {
                    var wrapType = type.GetPublicInstanceProperties().ToAsyncEnumerable()
                        .Where(p => p.CanRead)
                        .SelectAwait<PropertyInfo, KeyValuePair<string, Trinket>>(async p =>
                        new KeyValuePair<string, Trinket>(p.Name, await ObjectToTrinketAsync(p.PropertyType, p.GetValue(value), treasurer, tableFactory)))
                        .Union(type.GetPublicInstanceFields().ToAsyncEnumerable()
                            .SelectAwait<FieldInfo, KeyValuePair<string, Trinket>>(async f =>
                                new KeyValuePair<string, Trinket>(f.Name,
                                    await ObjectToTrinketAsync(f.FieldType, f.GetValue(value), treasurer, tableFactory)))
                        ).Where(x => x.Value != null).ToDictionaryAsync(x => x.Key, x => x.Value);
                    return new RecordTrinket(await wrapType, true);
                }
                
            }

            // Reached by values declared with a non-enumerable interface type, since those are
            // neither classes nor value types.
            throw new NotSupportedException("Type not convertable (" + type.Name + ")");
        }
    }
}
