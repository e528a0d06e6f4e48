using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime
{
	/// <summary>
	/// A collection of named trinkets.
	/// </summary>
	public class TrinketDictionary : IMutableTrinketSpace, IDictionary<string, Trinket>, ICanBePacked, IReadOnlyDictionary<string, Trinket>, ITypeConvertable
	{
		private readonly Dictionary<string, Trinket> inner = new Dictionary<string, Trinket>();

		/// <summary>
		/// Constructs an empty trinket dictionary.
		/// </summary>
		public TrinketDictionary()
		{
		}

		/// <summary>
		/// A safe conversion method from a dictionary into <see cref="TrinketDictionary"/>. 
		/// </summary>
		/// <param name="dictionary">dictionary to convert of type <see cref="IDictionary{T1, T2}"/></param>
		/// <returns>converted dictionary</returns>
		public static TrinketDictionary FromDictionary(IDictionary<string, Trinket> dictionary)
		{
			return new TrinketDictionary(dictionary);
		}

		/// <summary>
		/// A safe conversion method from a read-only dictionary into <see cref="TrinketDictionary"/>. 
		/// </summary>
		/// <param name="dictionary">dictionary to convert of type <see cref="IReadOnlyDictionary{T1, T2}"/></param>
		/// <returns>converted dictionary</returns>
		public static TrinketDictionary FromReadOnlyDictionary(IReadOnlyDictionary<string, Trinket> dictionary)
		{
			return new TrinketDictionary(dictionary.Keys, k => dictionary[k]);
		}

		/// <summary>
		/// An UNSAFE conversion method from a dictionary into <see cref="TrinketDictionary"/>. The given dictionary will
		/// not be copied but used directly and may be changed by <see cref="TrinketDictionary"/>. Only use this method when
		/// you really have to and if the given dictionary will not be used anywhere else.
		/// </summary>
		/// <param name="dictionary">dictionary to convert of type <see cref="Dictionary{TKey,TValue}"/></param>
		/// <returns>converted dictionary</returns>
		public static TrinketDictionary FromSafeDictionary(Dictionary<string, Trinket> dictionary)
		{
			return new TrinketDictionary(dictionary, true);
		}

		/// <summary>
		/// Constructs a trinket dictionary from single trinket.
		/// </summary>
		/// <param name="singleKey">Key of the trinket.</param>
		/// <param name="singleValue">Value of the trinket.</param>
		public TrinketDictionary(string singleKey, Trinket singleValue) 
		{
			inner.Add(singleKey, singleValue);
		}

		/// <summary>
		/// Constructs a trinket dictionary from a dictionary of trinkets.
		/// </summary>
		/// <param name="dictionary">The underlying dictionary.</param>
		/// <param name="isSafe">Indicates whether the given dictionary is safe to be used</param>
		private TrinketDictionary(Dictionary<string, Trinket> dictionary, bool isSafe)
		{
			// When isSafe is true the caller's dictionary becomes the backing store, so writes
			// through this instance change it and outside changes show up here.
			inner = isSafe ? dictionary : new Dictionary<string, Trinket>(dictionary);
		}

		/// <summary>
		/// Constructs a trinket dictionary from a <see cref="IDictionary{TKey,TValue}"/> of trinkets.
		/// </summary>
		/// <param name="dictionary">The underlying <see cref="Dictionary{TKey,TValue}"/>.</param>
		public TrinketDictionary(IDictionary<string, Trinket> dictionary)
		{
			// The source is copied, so later changes to either side do not affect the other; a
			// duplicate key cannot occur because the source is already a dictionary.
			inner = new Dictionary<string, Trinket>(dictionary);
		}

		/// <summary>
		/// Constructs a trinket dictionary from a list of names and a getter for their values.
		/// </summary>
		/// <param name="names">Names of the trinkets in the collection.</param>
		/// <param name="getter">Returns the trinket for a given name.</param>
		private TrinketDictionary(IEnumerable<string> names, Func<string, Trinket> getter)
		{
			// Names are added with Add, so a repeated name throws instead of overwriting.
			foreach (var name in names)
			{
				inner.Add(name, getter(name));
			}
		}

		public static async Task<TrinketDictionary> Create(IEnumerable<string> names, Func<string, ValueTask<Trinket>> getter)
		{
			var dict = new Dictionary<string, Trinket>();
			foreach (var name in names)
			{
				// Values are awaited one at a time in name order, and a repeated name throws.
				dict.Add(name, await getter(name));
			}

			// This goes through the copying constructor, so the temporary dictionary is copied
			// once more.
			return new TrinketDictionary(dict);
		}

		public static async ValueTask<TrinketDictionary> Create(ITrinketSpace trinkets)
		{
			// A null source gives an empty dictionary rather than an exception.
			if (trinkets == null) return new TrinketDictionary();

			var dict = new Dictionary<string, Trinket>();
			foreach (var name in trinkets.Names)
			{
				dict.Add(name, await trinkets.Read(name));
			}

			return new TrinketDictionary(dict);
		}

		/// <inheritdoc />
		public bool Contains(string name)
		{
			return inner.ContainsKey(name);
		}

		/// <inheritdoc />
		public IEnumerable<string> Names => inner.Keys;

		/// <inheritdoc />
		public ValueTask<Trinket> Read(string name)
		{
			// Reading a missing name throws KeyNotFoundException synchronously, not through the
			// returned task.
			return new ValueTask<Trinket>(inner[name]);
		}

		/// <inheritdoc />
		public bool TryRead(string name, out ValueTask<Trinket> task)
		{
			if (inner.TryGetValue(name, out var trinket))
			{
				task = new ValueTask<Trinket>(trinket);
				return true;
			}

			// On a miss the out task is the default ValueTask and must not be used as a result.
			task = default;

			return false;
		}

		/// <inheritdoc />
		public void Write(string name, Trinket trinket)
		{
			// Write overwrites an existing name instead of throwing.
			inner[name] = trinket;
		}

		public IReadOnlyDictionary<string, Trinket> AsReadOnlyDictionary()
		{
			// The backing dictionary is returned itself, so later writes here are visible to the
			// holder of the result.
			return inner;
		}

		#region IDictionary<string, Trinket> implementation

		/// <inheritdoc />
		public void Add(string key, Trinket value)
		{
			// This Add overwrites an existing key through Write, unlike the KeyValuePair overload,
			// which throws on a duplicate.
			Write(key, value);
		}

		/// <inheritdoc />
		public void Add(IEnumerable<KeyValuePair<string, Trinket>> keyValues)
		{	
			foreach(var keyValue in keyValues)
			{
				// Later pairs with a repeated key overwrite earlier ones.
				Add(keyValue.Key, keyValue.Value);
			}
		}

		/// <inheritdoc />
		public bool ContainsKey(string key)
		{
			return Contains(key);
		}

		/// <inheritdoc />
		public ICollection<string> Keys => inner.Keys;

		/// <inheritdoc />
		public bool Remove(string key)
		{
			if (!inner.ContainsKey(key))
			{
				return false;
			}

			return inner.Remove(key);
		}

		/// <inheritdoc />
		public bool TryGetValue(string key, out Trinket value)
		{
			return inner.TryGetValue(key, out value);
		}

		/// <inheritdoc />
		public ICollection<Trinket> Values => inner.Values;

		/// <inheritdoc />
		public Trinket this[string key]
		{
			get => inner[key];
			set => inner[key] = value;
		}

		/// <inheritdoc />
		public void Add(KeyValuePair<string, Trinket> item)
		{
			// Unlike Add(string, Trinket), this throws when the key already exists.
			inner.Add(item.Key, item.Value);
		}

		/// <inheritdoc />
		public void Clear()
		{
			inner.Clear();
		}

		/// <inheritdoc />
		public bool Contains(KeyValuePair<string, Trinket> item)
		{
			return inner.Contains(item);
		}

		/// <inheritdoc />
		public void CopyTo(KeyValuePair<string, Trinket>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<string, Trinket>>)inner).CopyTo(array, arrayIndex);
		}

		/// <inheritdoc />
		public int Count => inner.Count;

		/// <inheritdoc />
		public bool IsReadOnly => false;

		/// <inheritdoc />
		IEnumerable<string> IReadOnlyDictionary<string, Trinket>.Keys => inner.Keys;

		/// <inheritdoc />
		IEnumerable<Trinket> IReadOnlyDictionary<string, Trinket>.Values => inner.Values;

		/// <inheritdoc />
		public bool Remove(KeyValuePair<string, Trinket> item)
		{
			// Removes the entry only when both the key and the value match.
			return ((ICollection<KeyValuePair<string, Trinket>>)inner).Remove(item);
		}

		/// <inheritdoc />
		public IEnumerator<KeyValuePair<string, Trinket>> GetEnumerator()
		{
			return inner.GetEnumerator();
		}

		/// <inheritdoc />
		IEnumerator IEnumerable.GetEnumerator()
		{
			return inner.GetEnumerator();
		}

		#endregion

		#region ICanBePacked implementation

		public PackingContainer Pack(PackingContext packingContext)
		{
			// Keys are snapshotted into an array so the names and the values selected from them
			// are taken in the same order.
			var keys = Keys.ToArray();

			var packed = new PackedTrinketDictionary
			{
				Trinkets = Packer.PackDictionary(keys, keys.Select(k => (ICanBePacked)this[k]), packingContext)
			};

			return packed;
		}

		public static TrinketDictionary Unpack(PackedTrinketDictionary packed, PackingContext context)
		{
			// The unpacked dictionary is copied into a new backing store.
			return new TrinketDictionary(Unpacker.UnpackDictionary<Trinket>(packed.Trinkets, context));
		}

		#endregion
	}
}
