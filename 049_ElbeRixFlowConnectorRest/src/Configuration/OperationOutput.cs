using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
	/// <summary>
	/// Contains information about all output from a Rest operation.
	/// </summary>
	[DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
	public class OperationOutput : IEquatable<OperationOutput>
	{
		/// <summary>
		/// The related operation.
		/// </summary>
		[DataMember]
		public Operation RestOperation { get; set; }

		public OperationOutput()
		{
			OutputParameters = new List<OutputParameter>();
		}

		/// <summary>
		/// Does not chain to the parameterless constructor, so it creates its own list.
		/// </summary>
		public OperationOutput(Operation operation)
		{
			RestOperation = operation;
			OutputParameters = new List<OutputParameter>();
		}

		/// <summary>
		/// When specified, the returned response is considered to be of this content type, regardless of what the returned content type header says.
		/// </summary>
		[DataMember]
		[System.ComponentModel.Description("If specified, the response from rest service is to be considered to be of, regardless of what the response from the service states.")]
		[System.ComponentModel.DisplayName("Override content type")]
		public string OverrideContentType { get; set; }

		/// <summary>
		/// Headers to include in the response from the endpoint.
		/// </summary>
		public List<Header> HeadersToReturn => RestOperation.GeneralHeaders.RequestedToBeIncludedInOutput.Union<Header>(RestOperation.ResponseHeaders.RequestedToBeIncludedInOutput).ToList();

		/// <summary>
		/// The type name of the output from the operation.
		/// </summary>
		public string OutputTypeName => RestOperation.Container?.Id + RestOperation.Id + "Output";
		
		/// <summary>
		/// The configured output.
		/// </summary>
		[DataMember]
		[System.ComponentModel.DisplayName("Output type")]
		[System.ComponentModel.Category("Data type")]
		public List<OutputParameter> OutputParameters { get; set; }
		
		/// <summary>
		/// Description.
		/// </summary>
		[DataMember]
		[System.ComponentModel.DisplayName("Description")]
		[System.ComponentModel.Category("General")]
		public string Description { get; set; }

		public bool Equals(OperationOutput other)
		{
			if (other is null)
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			if (OutputParameters == null && other.OutputParameters != null)
			{
				return false;
			}
			if (OutputParameters != null && other.OutputParameters == null)
			{
				return false;
			}
			if (OutputParameters != null && other.OutputParameters != null && OutputParameters.SequenceEqual(other.OutputParameters) == false)
			{
				return false;
			}

			// string.Equals compares ordinally, and two nulls are equal. RestOperation is not
			// compared.
			return string.Equals(OverrideContentType, other.OverrideContentType) && string.Equals(Description, other.Description);
		}

		/// <summary>
		/// Returns true if the specified object is considered equal to this object.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() != this.GetType())
			{
				return false;
			}
			return Equals((OperationOutput) obj);
		}

		/// <summary>
		/// Returns -1
		/// </summary>
		public override int GetHashCode() => -1;

		/// <summary>
		/// Returns true if the operation output objects are considered equal.
		/// </summary>
		public static bool operator ==(OperationOutput left, OperationOutput right)
		{
			return Equals(left, right);
		}

		/// <summary>
		/// Returns true if the operation output objects are not considered equal.
		/// </summary>
		public static bool operator !=(OperationOutput left, OperationOutput right)
		{
			return !Equals(left, right);
		}

		/// <summary>
		/// DataContractSerializer runs no constructor, so OutputParameters is null when absent from
		/// the data. This restores the empty list.
		/// </summary>
		[OnDeserialized]
		public void OnDeserialized(StreamingContext context)
		{
			if (OutputParameters == null)
			{
				OutputParameters = new List<OutputParameter>();
			}
		}

		/// <summary>
		/// Every parameter is cloned first. Each clone whose original carries a Reference is then
		/// swapped back to that original, matched by Name; with duplicate names, only the first
		/// match is replaced.
		/// </summary>
		public OperationOutput Clone(Operation operation)
		{
			var result = new OperationOutput(operation)
			{
				Description = Description,
				OverrideContentType = OverrideContentType,
				OutputParameters = OutputParameters.Select(p => p.Clone() as OutputParameter).ToList()
			};

			foreach (var parameter in OutputParameters.Where(p => string.IsNullOrWhiteSpace(p.Reference) == false))
			{
				result.OutputParameters[result.OutputParameters.IndexOf(result.OutputParameters.FirstOrDefault(p => p.Name == parameter.Name))] = parameter;
			}
			return result;
		}
	}
}
