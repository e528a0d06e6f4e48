/*
 * Carries one validation finding as a data contract, its severity and message, with ExtensionData
 * keeping unknown serialized members across a round trip.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.DesignTime.Model
{
	public enum Severity
	{
		Info = 0,
		Warning,
		Error
	}

	/// <summary>
	/// One problem found in a task configuration.
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class ValidationIssue : IExtensibleDataObject
	{
		[DataMember]
		public Severity Severity { get; set; }

		[DataMember]
		public string Message { get; set; }

		public ExtensionDataObject ExtensionData { get; set; }
	}
}
