/*
 * Extension methods that turn an IRecordTrinketReader's current row into a RecordTrinket, pairing
 * contract field names with row trinkets by position, and that wrap the read loop as lazy
 * sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Connector.Contracts;

namespace ElbeRix.Connector.Data
{
    public static class RecordTrinketReaderEx
    {
        public static RecordTrinket ToRecordTrinket(this IRecordTrinketReader reader, RecordSetContract contract)
        {
            Dictionary<string, Trinket> dict = contract.FieldNames.Select((f, i) => new { Field = f, Index = i })
                .ToDictionary(x => x.Field, x => reader.Trinkets.ElementAt(x.Index));
            return new RecordTrinket(dict);
        }

        /// <summary>
        /// A field found in fieldTranslations is stored under its translated name, and a null map
        /// keeps every name. Two fields translating to the same name make ToDictionary throw.
        /// </summary>
        public static RecordTrinket ToTranslatedRecordTrinket(this IRecordTrinketReader reader, RecordSetContract contract, IDictionary<string, string> fieldTranslations)
        {
            Dictionary<string, Trinket> dict = contract.FieldNames.Select((f, i) => new { Field = ((fieldTranslations != null) && (fieldTranslations.ContainsKey(f)) ? fieldTranslations[f] : f), Index = i })
                .ToDictionary(x => x.Field, x => reader.Trinkets.ElementAt(x.Index));
            return new RecordTrinket(dict);
        }

        /// <summary>
        /// Lazy: nothing is read until enumeration, and each step calls Read once.
        /// </summary>
        public static IEnumerable<IEnumerable<Trinket>> AsRowEnumerable(this IRecordTrinketReader reader)
        {
            while (reader.Read())
                yield return reader.Trinkets;
        }

        /// <summary>
        /// Null values in a row are dropped by the RecordTrinket constructor.
        /// </summary>
        public static IEnumerable<RecordTrinket> AsRecordTrinkets(this IRecordTrinketReader reader, RecordSetContract contract)
        {
            while (reader.Read())
                yield return reader.ToRecordTrinket(contract);
        }
    }
}
