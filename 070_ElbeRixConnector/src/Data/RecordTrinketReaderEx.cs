/*
 * Extension methods over IRecordTrinketReader that turn the current row into a RecordTrinket keyed
 * by contract field names, or that lazily iterate the remaining rows. The single-row methods read
 * the reader's current position, so Read must already have returned true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Connector.Contracts;

namespace ElbeRix.Connector.Data
{
    public static class RecordTrinketReaderEx
    {
        /// <summary>
        /// Pairs contract field i with reader column i; duplicate field names make ToDictionary
        /// throw ArgumentException.
        /// </summary>
        public static RecordTrinket ToRecordTrinket(this IRecordTrinketReader reader, RecordSetContract contract) 
        {
            return new RecordTrinket(contract.FieldNames.Select((f, i) => new { Field = f, Index = i }).ToDictionary(x => x.Field, x => reader.Trinkets.ElementAt(x.Index)));
        }

        /// <summary>
        /// Renames the fields found in fieldTranslations and keeps the others, so {"a":"x"} keys
        /// field a as x. Two fields translated to one name throw ArgumentException.
        /// </summary>
        public static RecordTrinket ToTranslatedRecordTrinket(this IRecordTrinketReader reader, RecordSetContract contract, IDictionary<string, string>  fieldTranslations)
        {
            return new RecordTrinket(contract.FieldNames.Select((f, i) => new { Field = fieldTranslations!=null && fieldTranslations.ContainsKey(f)?fieldTranslations[f]:f, Index = i }).ToDictionary(x => x.Field, x => reader.Trinkets.ElementAt(x.Index)));
        }

        /// <summary>
        /// Lazy: each step calls Read, so enumerating consumes the reader, which is not disposed
        /// here.
        /// </summary>
        public static IEnumerable<IEnumerable<Trinket>> AsRowEnumerable(this IRecordTrinketReader reader)
        {
            while (reader.Read())
                yield return reader.Trinkets;
        }

        public static IEnumerable<RecordTrinket> AsRecordTrinkets(this IRecordTrinketReader reader, RecordSetContract contract)
        {
            while(reader.Read()) yield return reader.ToRecordTrinket(contract);
        }

    }

}
