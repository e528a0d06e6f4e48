/*
 * A mutable trinket space backed by a private Dictionary, reachable both through the space's
 * Names, Read and Write and through the full IDictionary interface, and packable by handing keys
 * and values to the packer in matching order. Constructors copy entries from their source into the
 * backing dictionary rather than keep the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class TrinketDictionary : IMutableTrinketSpace, IDictionary<string, Trinket>, ICanBePacked
    {
        readonly Dictionary<string, Trinket> inner = new Dictionary<string, Trinket>();

        public TrinketDictionary()
        {
        }

        public static TrinketDictionary FromDictionary(IDictionary<string, Trinket> dictionary)
        {
            return new TrinketDictionary(dictionary);
        }

        public static TrinketDictionary FromReadOnlyDictionary(IDictionary<string, Trinket> dictionary)
        {
            return new TrinketDictionary(dictionary.Keys, k => dictionary[k]);
        }

        public TrinketDictionary(string singleKey, Trinket singleValue)
        {
            inner.Add(singleKey, singleValue);
        }

        /// <summary>
        /// Replaces the initialized empty dictionary with a copy, so later changes to the passed
        /// dictionary do not show here; a null argument throws.
        /// </summary>
        public TrinketDictionary(IDictionary<string, Trinket> dictionary)
        {
            inner = new Dictionary<string, Trinket>(dictionary);
        }

        /// <summary>
        /// The getter runs once per name, in order; a duplicate name throws ArgumentException from
        /// Add.
        /// </summary>
        public TrinketDictionary(IEnumerable<string> names, Func<string, Trinket> getter)
        {
            foreach (var name in names)
                inner.Add(name, getter(name));
        }

        /// <summary>
        /// A null space gives an empty dictionary; duplicate names throw.
        /// </summary>
        public TrinketDictionary(ITrinketSpace trinkets)
        {
            if (trinkets == null) return;

            foreach (var name in trinkets.Names)
                inner.Add(name, trinkets.Read(name));
        }

        public bool Contains(string name)
        {
            return inner.ContainsKey(name);
        }

        public IEnumerable<string> Names
        {
            get { return inner.Keys; }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an absent name; check Contains first.
        /// </summary>
        public Trinket Read(string name)
        {
            return inner[name];
        }

        public void Write(string name, Trinket proxy)
        {
            inner[name] = proxy;
        }

        /// <summary>
        /// Returns the backing dictionary itself, not a copy, so any write through it changes this
        /// instance.
        /// </summary>
        public IDictionary<string, Trinket> AsReadOnlyDictionary()
        {
            return inner;
        }

        /// <summary>
        /// Goes through Write, so an existing key is overwritten, unlike the KeyValuePair overload,
        /// which throws on a duplicate key.
        /// </summary>
        public void Add(string key, Trinket value)
        {
            Write(key, value);
        }

        public void Add(IEnumerable<KeyValuePair<string,Trinket>> keyValues)
        {
            foreach (var keyValue in keyValues)
                Add(keyValue.Key, keyValue.Value);
        }

        public bool ContainsKey(string key)
        {
            return Contains(key);
        }

        public ICollection<string> Keys
        {
            get { return inner.Keys; }
        }

        public bool Remove(string key)
        {
            if (!inner.ContainsKey(key)) return false;
            return inner.Remove(key);
        }

        public bool TryGetValue(string key, out Trinket value)
        {
            return inner.TryGetValue(key, out value);
        }

        public ICollection<Trinket> Values
        {
            get { return inner.Values; }
        }

        public Trinket this[string key]
        {
            get { return inner[key]; }
            set { inner[key] = value; }
        }

        public void Add(KeyValuePair<string, Trinket> item)
        {
            inner.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            inner.Clear();
        }

        /// <summary>
        /// Resolves to LINQ's Contains, which for a dictionary matches on both key and value.
        /// </summary>
        public bool Contains(KeyValuePair<string, Trinket> item)
        {
            return inner.Contains(item);
        }

        public void CopyTo(KeyValuePair<string, Trinket>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, Trinket>>)inner).CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return inner.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes only when the key is present with an equal value.
        /// </summary>
        public bool Remove(KeyValuePair<string, Trinket> item)
        {
            return ((ICollection<KeyValuePair<string, Trinket>>)inner).Remove(item);
        }

        public IEnumerator<KeyValuePair<string, Trinket>> GetEnumerator()
        {
            return inner.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return inner.GetEnumerator();
        }

        /// <summary>
        /// Keys are snapshotted into one array so keys and values reach the packer in the same
        /// order; each value is cast to ICanBePacked, which throws for a trinket that cannot be
        /// packed.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            var keys = Keys.ToArray();

            return new PackedTrinketDictionary
            {
                Trinkets = Packer.PackDictionary(keys, keys.Select(k => (ICanBePacked)this[k]), packingContext)
            };
        }

        /// <summary>
        /// Rebuilds through the copying constructor from the unpacked key-to-trinket dictionary.
        /// </summary>
        public static TrinketDictionary Unpack(PackedTrinketDictionary packed, PackingContext context)
        {
            return new TrinketDictionary(Unpacker.UnpackDictionary<Trinket>(packed.Trinkets, context));
        }
    }
}
