namespace Elberix.Connector.Shared.DesignTime.Model
{
	/// <summary>
	/// Where an operation input takes its value from at run time.
	/// </summary>
	public enum RuntimeMode
	{
		None = 0,
		Constant,
		Variable,
		Iterator,
		IteratorVariable,
		IteratorEntireData,
		IteratorCurrentRow,
		FixedMapping,
		StaticValue,
		Record,
		CustomTable,
		DynamicReader,
		Disabled,
		TriggerTrinket,
		Manual,
		ConfigurationMapping,
		Authored,
		BranchedOn,
		VariableMapping,
		CustomRecordMapping
	}
}
