// Stand-in for System.DirectoryServices (see DirectoryEntry.cs): an entry's properties, read from the
// LDAP server and written back by DirectoryEntry.CommitChanges.
using System.Collections;

namespace System.DirectoryServices;

public class PropertyCollection : IEnumerable
{
    private readonly Dictionary<string, PropertyValueCollection> values = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// The entry argument is ignored in this stub, and values arrive only through Loaded; the real
    /// PropertyCollection reads values from its entry's property cache on demand.
    /// </summary>
    internal PropertyCollection(DirectoryEntry entry) { }

    internal void Loaded(string name, List<object> loaded) => values[name] = new PropertyValueCollection(name, loaded);

    internal IEnumerable<PropertyValueCollection> Changed() => values.Values.Where(v => v.IsChanged);

    public PropertyValueCollection this[string propertyName] =>
        values.TryGetValue(propertyName, out var value) ? value : values[propertyName] = new PropertyValueCollection(propertyName, new List<object>());

    public bool Contains(string propertyName) => values.TryGetValue(propertyName, out var value) && value.Count > 0;

    public ICollection PropertyNames => values.Where(v => v.Value.Count > 0).Select(v => v.Key).ToList();

    public ICollection Values => values.Values.Where(v => v.Count > 0).ToList();

    public int Count => values.Count(v => v.Value.Count > 0);

    public IEnumerator GetEnumerator() => Values.GetEnumerator();
}

public class PropertyValueCollection : CollectionBase
{
    internal PropertyValueCollection(string propertyName, List<object> loaded)
    {
        PropertyName = propertyName;
        foreach (var value in loaded)
            InnerList.Add(value);
    }

    public string PropertyName { get; }

    internal bool IsChanged { get; private set; }

    protected override void OnInsertComplete(int index, object value) => IsChanged = true;
    protected override void OnRemoveComplete(int index, object value) => IsChanged = true;
    protected override void OnSetComplete(int index, object oldValue, object newValue) => IsChanged = true;
    protected override void OnClearComplete() => IsChanged = true;

    public object this[int index]
    {
        get => List[index];
        set => List[index] = value;
    }

    /// <summary>One value as itself, several as an array, none as null; setting null or "" clears it.</summary>
    public object Value
    {
        get => Count switch { 0 => null, 1 => List[0], _ => InnerList.ToArray() };
        set
        {
            Clear();
            if (value is object[] many)
                AddRange(many);
            else if (value != null && !(value is string text && text.Length == 0))
                Add(value);
            IsChanged = true;
        }
    }

    public int Add(object value) => List.Add(value);

    public void AddRange(object[] value)
    {
        foreach (var item in value)
            Add(item);
    }

    public bool Contains(object value) => List.Contains(value);

    public void Remove(object value) => List.Remove(value);
}
