/*
 * Wrappers for packed booleans, strings, objects, and for lists and dictionaries of packing
 * containers. The boolean, string and object wrappers have implicit conversions to and from the
 * plain value, so callers can assign and read them directly. The conversions back to the plain
 * value turn a null wrapper into a default (false, null, default T or default Guid) instead of
 * throwing. Lists and dictionaries hold PackingContainer values and cast them to the requested
 * subtype when read.
 */
namespace ElbeRix.Framework.Serialization
{
    using System.Linq;

    public class PackedBoolean : PackedItem
    {
        public PackedBoolean(bool value)
        {
            this.Value = value;
        }

        public bool Value
        {
            get; private set;
        }

        public static implicit operator PackedBoolean(bool b) { return new PackedBoolean(b); }
        public static implicit operator bool(PackedBoolean b) { if (b == null) return false; return b.Value; }
    }

    public class PackedDictionary : PackedItem, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, PackingContainer>>
    {
        /// <summary>
        /// Stores the reference it is given rather than a copy, so later changes to the source
        /// dictionary show through.
        /// </summary>
        private readonly System.Collections.Generic.IReadOnlyDictionary<string, PackingContainer> value;

        public PackedDictionary(System.Collections.Generic.IReadOnlyDictionary<string, PackingContainer> value)
        {
            this.value = value;
        }

        public System.Collections.Generic.IDictionary<string, TValue> Value<TValue>() where TValue : PackingContainer
        {
            // Builds a new dictionary on each call and casts every value to TValue; a value of
            // another type throws InvalidCastException, while null values stay null.
            return value.ToDictionary(p => p.Key, p => (TValue)p.Value);
        }

        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, PackingContainer>> GetEnumerator()
        {
            return value.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return value.GetEnumerator();
        }
    }

    public class PackedList
    {
        private readonly System.Collections.Generic.List<PackingContainer> value;

        public PackedList(System.Collections.Generic.IEnumerable<PackingContainer> value)
        {
            // ToList reads the sequence once here, so a lazy source such as the one behind
            // Packer.PackMany packs all its items at construction.
            this.value = value.ToList();
        }

        /// <summary>
        /// Returns the stored list itself, so edits made through it change what Value&lt;T&gt;
        /// yields.
        /// </summary>
        public System.Collections.Generic.List<PackingContainer> ItemList { get { return value; } }

        public System.Collections.Generic.IEnumerable<T> Value<T>() where T : PackingContainer
        {
            // Cast is lazy: an item of the wrong type throws only when the result is enumerated.
            return value.Cast<T>();
        }
    }

    public abstract class PackedObject : PackedItem
    {
        /// <summary>
        /// Gives code access to the wrapped value without knowing T.
        /// </summary>
        public abstract object ThingAsObject { get; }
    }

    public class PackedObject<T> : PackedObject where T : new()
    {
        public static implicit operator PackedObject<T>(T thing) { return new PackedObject<T>(thing); }
        public static implicit operator T(PackedObject<T> packed) { return packed == null ? default(T) : packed.Thing; }

        public PackedObject(T thing)
        {
            this.Thing = thing;
        }

        public PackedObject()
        {
        }

        public override object ThingAsObject { get { return this.Thing; } }

        public T Thing
        {
            get;
            private set;
        }
    }

    public static class PackedObjectExtensions
    {
        public static void IfExists<T>(this PackedObject<T> packed, System.Action<T> action) where T : new()
        {
            // Skips the action both when the wrapper is missing and when it holds null.
            if (packed != null && packed.Thing != null)
                action(packed.Thing);
        }
    }

    public class PackedString : PackedItem
    {
        public PackedString(string value)
        {
            this.Value = value;
        }

        public string Value
        {
            get; private set;
        }

        public static implicit operator PackedString(string s) { return new PackedString(s); }
        public static implicit operator string(PackedString s) { return s != null ? s.Value : null; }

        public static implicit operator PackedString(System.Guid g) { return new PackedString(g.ToString()); }
        /// <summary>
        /// Guid text comes from Guid.ToString and is read back through ParseAssistant.ParseGuid; a
        /// null wrapper gives the default Guid.
        /// </summary>
        public static implicit operator System.Guid(PackedString s) { return s == null ? default(System.Guid) : System.ParseAssistant.ParseGuid(s.Value); }
    }
}
