/*
 * Collects fields one by one into a mutable dictionary and then produces a RecordTrinket. The With
 * overloads wrap plain .NET values in the matching trinket and throw on a repeated key, while Add
 * overwrites. Normalize can be called before ToTrinket to adjust the collected entries against a
 * type description.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class RecordTrinketBuilder
    {
        private readonly Dictionary<string, Trinket> dictionary =
            new Dictionary<string, Trinket>();

        public ValueTask Normalize(IComplexContents typeContents)
        {
            // Hands the builder's own dictionary to TypeNormalizer, so the result applies to
            // entries gathered so far.
            return TypeNormalizer.Normalize(dictionary, typeContents);
        }

        public RecordTrinketBuilder With(string key, Trinket value)
        {
            // Dictionary.Add throws ArgumentException if the key was already added.
            dictionary.Add(key, value);
            return this;
        }
        public RecordTrinketBuilder With(string key, string value)
        {
            return With(key, StringTrinket.Create(value));
        }

        public RecordTrinketBuilder With(string key, bool value)
        {
            return With(key, BooleanTrinket.Get(value));
        }

        public RecordTrinketBuilder With(string key, DateTime value)
        {
            return With(key, new DateTimeTrinket(value));
        }

        public RecordTrinketBuilder With(string key, decimal value)
        {
            return With(key, NumericTrinket.Create(value));
        }

        public void Add(string key, Trinket value)
        {
            // Unlike With, an existing key is replaced rather than rejected.
            dictionary[key] = value;
        }

        public IEnumerable<string> Keys
        {
            get { return dictionary.Keys; }
        }

        public bool ContainsKey(string key)
        {
            return dictionary.ContainsKey(key);
        }

        public RecordTrinket ToTrinket()
        {
            // Selects the Dictionary constructor, which copies and drops null values, so the
            // builder can keep being used afterwards.
            return new RecordTrinket(dictionary);
        }
    }
}
