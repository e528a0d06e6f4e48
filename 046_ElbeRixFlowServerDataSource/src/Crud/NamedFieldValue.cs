namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// A value together with the name of the field it belongs to.
    /// </summary>
    public class NamedFieldValue
    {
        public NamedFieldValue(string name, FieldValue value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public FieldValue Value { get; }
    }
}
