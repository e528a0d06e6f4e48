using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.DesignTime.Model
{
	/// <summary>
	/// The kind of a variable or operation parameter. None to Table keep the numbers the
	/// connector service's own parameter model uses.
	/// </summary>
	public enum VariableType
	{
		None = 0,
		Simple = 1,
		Record = 2,
		Table = 3,
		Dynamic,
		Runtime,
		Constant,
		Scalar,
		ComplexNoTable,
		String,
		Complex,
		List,
		Dictionary
	}

	/// <summary>
	/// A workflow variable as a connector task describes its output: a name, a .NET type name and,
	/// for records and tables, the member variables.
	/// </summary>
	[KnownType(typeof(SimpleWorkflowVariable))]
	[KnownType(typeof(RecordWorkflowVariable))]
	[KnownType(typeof(TableWorkflowVariable))]
	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public abstract class WorkflowVariable : IExtensibleDataObject
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string TypeName { get; set; }

		public abstract VariableType VariableType { get; }

		public ComplexWorkflowVariable AsComplex() => (ComplexWorkflowVariable)this;

		public TableWorkflowVariable AsTable() => (TableWorkflowVariable)this;

		public ExtensionDataObject ExtensionData { get; set; }
	}

	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class SimpleWorkflowVariable : WorkflowVariable
	{
		public override VariableType VariableType => VariableType.Simple;
	}

	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public abstract class ComplexWorkflowVariable : WorkflowVariable
	{
		[DataMember]
		public List<WorkflowVariable> Children { get; set; } = new List<WorkflowVariable>();
	}

	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class RecordWorkflowVariable : ComplexWorkflowVariable
	{
		public override VariableType VariableType => VariableType.Record;
	}

	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class TableWorkflowVariable : ComplexWorkflowVariable
	{
		public override VariableType VariableType => VariableType.Table;
	}
}
