/*
 * Turns an operation's configured parameters into C# source text: a parameter list for a generated
 * method signature and a matching argument list for calling it. All parameters live in one list,
 * AllParameters, and each typed view (query, path, form, header, body, matrix, internal) filters
 * that list by subtype on every access. GetMethodParameters builds one declaration string per
 * parameter, tagged with whether it is mandatory and with a group weight. ParameterString sorts
 * and joins those declarations. CallString emits the argument names in its own fixed group order,
 * prefixed with the operation's CodeName. Parameters of required operations are appended
 * recursively in both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
	/// <summary>
	/// Contains information about all operation parameters.
	/// </summary>
	[DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
	public class OperationInput : IEquatable<OperationInput>
	{
		/// <summary>
		/// Starts with an empty list so the typed views and their Has flags work on a fresh
		/// instance without a null check.
		/// </summary>
		public OperationInput()
		{
			AllParameters = new List<Parameter>();
		}

		/// <summary>
		/// All parameters.
		/// </summary>
		[DataMember]
		public List<Parameter> AllParameters { get; set; }

		/// <summary>
		/// Chains to the parameterless constructor so AllParameters is created before the operation
		/// is attached.
		/// </summary>
		public OperationInput(Operation operation) : this()
		{
			RestOperation = operation;
		}

		/// <summary>
		/// Back-reference to the owning operation; GetMethodParameters and CallString read its
		/// CodeName, header collections and required operations, so it must be set before either is
		/// used.
		/// </summary>
		[DataMember]
		public Operation RestOperation { get; set; }

		/// <summary>
		/// Query parameters.
		/// </summary>
		[System.ComponentModel.DisplayName("Query parameters")]
		public System.Collections.Generic.IReadOnlyList<QueryParameter> QueryParameters => AllParameters.OfType<QueryParameter>().ToList();

		/// <summary>
		/// Each view builds a new list from AllParameters on every access, so repeated calls such
		/// as QueryParameters here re-filter the whole list.
		/// </summary>
		public bool HasQueryParameters => QueryParameters != null && QueryParameters.Count > 0;

		/// <summary>
		/// Path parameters.
		/// </summary>
		[System.ComponentModel.DisplayName("Path parameters")]
		public System.Collections.Generic.IReadOnlyList<PathParameter> PathParameters => AllParameters.OfType<PathParameter>().ToList();

		public bool HasPathParameters => PathParameters.Count > 0;

		/// <summary>
		/// Form parameters.
		/// </summary>
		[System.ComponentModel.DisplayName("Form parameters")]
		public System.Collections.Generic.IReadOnlyList<FormParameter> FormParameters => AllParameters.OfType<FormParameter>().ToList();

		public bool HasFormParameters => FormParameters != null && FormParameters.Count > 0;

		/// <summary>
		/// Header parameters.
		/// </summary>
		[System.ComponentModel.DisplayName("Header parameters")]
		public System.Collections.Generic.IReadOnlyList<Header> CustomHeaders => AllParameters.OfType<Header>().ToList();

		public bool HasCustomHeaders => CustomHeaders.Count > 0;

		/// <summary>
		/// Body parameter.
		/// </summary>
		[System.ComponentModel.DisplayName("Body parameters")]
		public System.Collections.Generic.IReadOnlyList<BodyParameter> BodyParameters => AllParameters.OfType<BodyParameter>().ToList();

		public bool HasBodyParameters => BodyParameters.Count > 0;

		/// <summary>
		/// Matrix parameters.
		/// </summary>
		[System.ComponentModel.DisplayName("Matrix parameters")]
		public System.Collections.Generic.IReadOnlyList<MatrixParameter> MatrixParameters => AllParameters.OfType<MatrixParameter>().ToList();

		public bool HasMatrixParameters => MatrixParameters.Count > 0;

		/// <summary>
		/// Internal parameters.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<InternalParameter> InternalParameters => AllParameters.OfType<InternalParameter>().ToList();

		public bool HasInternalParameters => InternalParameters.Count > 0;


		/// <summary>
		/// Used internally to provide method parameters.
		/// </summary>
		private class MethodParameter
		{
			/// <summary>
			/// Holds the complete declaration text for one generated parameter, including its
			/// attributes, type, name and any "= null" default.
			/// </summary>
			public string Parameter { get; set; }

			/// <summary>
			/// ParameterString sorts on this first, so mandatory declarations come before optional
			/// ones that carry "= null".
			/// </summary>
			public bool IsMandatory { get; set; }
			
			/// <summary>
			/// Group rank used as the second sort key: 0 path, 1 query, 2 form, 3 body, 4 matrix, 5
			/// custom headers, 6 request headers and internal parameters, 7 content headers.
			/// </summary>
			public int Weight { get; set; }
		}

		/// <summary>
		/// Gets method parameters together with their weights.
		/// </summary>
		private List<MethodParameter> GetMethodParameters(bool prefixWithOperationName)
		{
			// Declarations are collected in group order here; final ordering is applied only by
			// ParameterString.
			var resultList = new List<MethodParameter>();

			// Path parameters
			var usedNames = new List<string>();
			// One builder is reused for every parameter and cleared after each declaration is
			// added.
			var sb = new StringBuilder();
			// Constant and computed parameters get no declaration because the caller never
			// supplies them.
			foreach (var pp in PathParameters.Where(p => p.IsConstant == false && p.ParameterType != ParameterType.Computed))
			{
				// The display name falls back to Name when DisplayName is blank.
				var name = string.IsNullOrWhiteSpace(pp.DisplayName) ? pp.Name : pp.DisplayName;
				// When a default value is configured, a DefaultValue attribute is emitted holding
				// the value as a string literal together with the parameter's .NET type.
				if (string.IsNullOrWhiteSpace(pp.DefaultValue) == false)
				{
					sb.Append($"[DefaultValue(typeof({pp.GetDotNetTypeName()}), \"{pp.DefaultValue}\")]");
				}
				// Path parameters are always declared mandatory and never get "= null".
				sb.Append($"[ElbeRix.Flow.Connector.Rest.Configuration.PathParameter][ParameterDisplayName(@\"{name}\")] {pp.GetDotNetTypeName()} {NewParameter(usedNames, pp.VariableName, RestOperation, prefixWithOperationName)}");
				resultList.Add(new MethodParameter { Parameter = sb.ToString(), IsMandatory = true, Weight = 0 });
				sb.Clear();
			}

			// Query parameters
			if (HasQueryParameters)
			{
				// OrderBy on !IsMandatory sorts false before true, so mandatory query parameters
				// come first; OrderBy is stable, so configured order is kept within each group.
				foreach (var q in QueryParameters.Where(q => !q.IsConstant && q.ParameterType != ParameterType.Computed).OrderBy(q => !q.IsMandatory))
				{
					var name = string.IsNullOrWhiteSpace(q.DisplayName) ? q.Name : q.DisplayName;
					if (string.IsNullOrWhiteSpace(q.DefaultValue) == false)
					{
						sb.Append($"[DefaultValue(typeof({q.GetDotNetTypeName()}), \"{q.DefaultValue}\")]");
					}
					sb.Append($"[ElbeRix.Flow.Connector.Rest.Configuration.QueryParameter][ParameterDisplayName(@\"{name}\")] {q.GetDotNetTypeName()} {NewParameter(usedNames, q.VariableName, RestOperation, prefixWithOperationName)}");
					// Optional parameters get a null default so the generated method can be called
					// without them.
					if (q.IsMandatory == false)
					{
						sb.Append(" = null");
					}
					resultList.Add(new MethodParameter { Parameter = sb.ToString(), IsMandatory = q.IsMandatory, Weight = 1 });
					sb.Clear();
				}
			}
			
			// Form parameters
			if (HasFormParameters)
			{
				foreach (var p in FormParameters.Where(q => q.IsConstant == false && q.ParameterType != ParameterType.Computed).OrderBy(q => !q.IsMandatory))
				{
					var name = string.IsNullOrWhiteSpace(p.DisplayName) ? p.Name : p.DisplayName;
					if (string.IsNullOrWhiteSpace(p.DefaultValue) == false)
					{
						sb.Append($"[DefaultValue(typeof({p.GetDotNetTypeName()}), \"{p.DefaultValue}\")]");
					}
					sb.Append($"[ElbeRix.Flow.Connector.Rest.Configuration.FormParameter][ParameterDisplayName(@\"{name}\")] {p.GetDotNetTypeName()} {NewParameter(usedNames, p.VariableName, RestOperation, prefixWithOperationName)}");
					if (p.IsMandatory == false)
					{
						sb.Append(" = null");
					}
					resultList.Add(new MethodParameter { Parameter = sb.ToString(), IsMandatory = p.IsMandatory, Weight = 2 });
					sb.Clear();
				}
			}
			else
			{
				// A body parameter is considered only when the operation has no form parameters;
				// only the first body parameter is used.
				var bp = AllParameters.OfType<BodyParameter>().FirstOrDefault();
				if (bp != null && (bp.BodyParameterType != BodyParameterType.None && bp.ParameterType != ParameterType.Computed))
				{
					var name = string.IsNullOrWhiteSpace(bp.DisplayName) ? bp.Name : bp.DisplayName;
					// The DefaultValue attribute is skipped for Object and Array bodies; only
					// scalar body types get one.
					if (bp.BodyParameterType != BodyParameterType.Object && bp.BodyParameterType != BodyParameterType.Array && bp.BodyParameterType != BodyParameterType.None)
					{
						if (string.IsNullOrWhiteSpace(bp.DefaultValue) == false)
						{
							sb.Append($"[DefaultValue(typeof({bp.GetDotNetTypeName()}), \"{bp.DefaultValue}\")]");
						}
					}
					// The body is always named SingleParamName rather than its own VariableName,
					// and CallString uses the same name.
					sb.Append($"[ParameterDisplayName(@\"{name}\")] {bp.GetDotNetTypeName()} {NewParameter(usedNames, SingleParamName, RestOperation, prefixWithOperationName)} ");
					if (bp.IsMandatory == false)
					{
						sb.Append(" = null");
					}
					resultList.Add(new MethodParameter { Parameter = sb.ToString(), IsMandatory = bp.IsMandatory, Weight = 3 });
					sb.Clear();
				}
			}

			if (MatrixParameters != null && MatrixParameters.Count > 0)
			{
				foreach (var pp in MatrixParameters.Where(p => p.IsConstant == false && p.ParameterType != ParameterType.Computed))
				{
					var name = string.IsNullOrWhiteSpace(pp.DisplayName) ? pp.Name : pp.DisplayName;
					if (string.IsNullOrWhiteSpace(pp.DefaultValue) == false)
					{
						sb.Append($"[DefaultValue(typeof({pp.GetDotNetTypeName()}), \"{pp.DefaultValue}\")]");
					}
					sb.Append($"[ElbeRix.Flow.Connector.Rest.Configuration.MatrixParameter][ParameterDisplayName(@\"{name}\")] {pp.GetDotNetTypeName()} {NewParameter(usedNames, pp.VariableName, RestOperation, prefixWithOperationName)}");
					if (pp.IsMandatory == false)
					{
						sb.Append(" = null");
					}
					resultList.Add(new MethodParameter { Parameter = sb.ToString(), IsMandatory = pp.IsMandatory, Weight = 4 });
					sb.Clear();
				}
			}
			
			// Header parameters
			if (CustomHeaders != null && CustomHeaders.Count > 0)
			{
				foreach (var header in CustomHeaders.Where(header => header.IsConstant == false && header.ParameterType != ParameterType.Computed).OrderBy(q => !q.IsMandatory))
				{
					var name = string.IsNullOrWhiteSpace(header.DisplayName) ? header.Name : header.DisplayName;
					if (string.IsNullOrWhiteSpace(header.DefaultValue) == false)
					{
						sb.Append($"[DefaultValue(typeof({header.GetDotNetTypeName()}), \"{header.DefaultValue}\")]");
					}
					sb.Append($"[ElbeRix.Flow.Connector.Rest.Configuration.HeaderParameter][ParameterDisplayName(@\"{name}\")] {header.GetDotNetTypeName()} {NewParameter(usedNames, header.VariableName, RestOperation, prefixWithOperationName)}");
					if (header.IsMandatory == false)
					{
						sb.Append(" = null");
					}
					resultList.Add(new MethodParameter { Parameter = sb.ToString(), IsMandatory = header.IsMandatory, Weight = 5 });
					sb.Clear();
				}
			}

			// Union removes duplicate headers found in both general and request headers before the
			// AllowOverride check.
			var allRequestAndGeneralHeaders = RestOperation.GeneralHeaders.AllHeaders.Cast<Header>().Union(RestOperation.RequestHeaders.AllHeaders.Cast<Header>()).ToList();
			var anyRequestOverridableHeaders = allRequestAndGeneralHeaders.Any(h => h.AllowOverride);
			if (anyRequestOverridableHeaders)
			{
				// A single optional parameter stands for all overridable request headers; its
				// fixed name is repeated in CallString and both places must change together.
				resultList.Add(new MethodParameter { Parameter = $"[ParameterDisplayName(\"Http headers\")] {RestOperation.HeadersTypeName} headers0508E54615D24A39B4150566747A9AE6 = null", IsMandatory = false, Weight = 6 });
			}

			var anyResponseOverridableContentHeaders = RestOperation.EntityHeaders.AllHeaders.Any(h => h.AllowOverride);
			if (anyResponseOverridableContentHeaders)
			{
				// Same pattern for overridable content headers, whose fixed name is also repeated
				// in CallString.
				resultList.Add(new MethodParameter { Parameter = $"[ParameterDisplayName(\"Content headers\")] {RestOperation.ContentHeadersTypeName} contentheaders0508E54615D2 = null", IsMandatory = false, Weight = 7 });
			}

			if (InternalParameters != null && InternalParameters.Count > 0)
			{
				// Unlike the other groups, computed internal parameters are not filtered out; only
				// constants are skipped.
				foreach (var ip in InternalParameters.Where(p => p.IsConstant == false))
				{
					var name = string.IsNullOrWhiteSpace(ip.DisplayName) ? ip.Name : ip.DisplayName;
					if (string.IsNullOrWhiteSpace(ip.DefaultValue) == false)
					{
						sb.Append($"[DefaultValue(typeof({ip.GetDotNetTypeName()}), \"{ip.DefaultValue}\")]");
					}
					sb.Append($"[ElbeRix.Flow.Connector.Rest.Configuration.InternalParameter][ParameterDisplayName(@\"{name}\")] {ip.GetDotNetTypeName()} {NewParameter(usedNames, ip.VariableName, RestOperation, prefixWithOperationName)}");
					if (ip.IsMandatory == false)
					{
						sb.Append(" = null");
					}
					resultList.Add(new MethodParameter { Parameter = sb.ToString(), IsMandatory = ip.IsMandatory, Weight = 6 });
					sb.Clear();
				}
			}

			var requiredOperations = RestOperation.RequiredOperationsIncludingInherited;
			if (requiredOperations.Any())
			{
				foreach (var op in requiredOperations)
				{
					// Required operations contribute their own declarations with prefix true, so
					// their names start with their CodeName. Each recursive call starts a fresh
					// usedNames list, so names are deduplicated only within a single operation.
					resultList.AddRange(op.Input.GetMethodParameters(true));
				}
			}

			return resultList;
		}

		/// <summary>
		/// Method parameter string.
		/// </summary>
		public string ParameterString
		{
			get
			{
				var resultList = GetMethodParameters(false);
				// Example: a mandatory header (weight 5) sorts before an optional query parameter
				// (weight 1) because IsMandatory is compared first; OrderByDescending puts true
				// before false.
				return string.Join(",", resultList.OrderByDescending(parameter => parameter.IsMandatory).ThenBy(parameter => parameter.Weight).Select(parameter => parameter.Parameter));
			}
		}

		/// <summary>
		/// String for calling method with parameters.
		/// </summary>
		public string CallString
		{
			get
			{
				var sb = new StringBuilder();
				// The argument list follows the same filters and per-group ordering as
				// GetMethodParameters, and each name is prefixed with CodeName and an underscore.
				foreach (var pp in PathParameters.Where(p => p.IsConstant == false && p.ParameterType != ParameterType.Computed))
				{
					sb.Append(RestOperation.CodeName + "_");
					sb.Append(pp.VariableName);
					sb.Append(", ");
				}

				if (HasQueryParameters)
				{
					foreach (var q in QueryParameters.Where(q => q.IsConstant == false && q.ParameterType != ParameterType.Computed).OrderBy(q => !q.IsMandatory))
					{
						sb.Append(RestOperation.CodeName + "_");
						sb.Append(q.VariableName);
						sb.Append(", ");
					}
				}

				if (HasFormParameters)
				{
					foreach (var p in FormParameters.Where(q => q.IsConstant == false && q.ParameterType != ParameterType.Computed).OrderBy(q => !q.IsMandatory))
					{
						sb.Append(RestOperation.CodeName + "_");
						sb.Append(p.VariableName);
						sb.Append(", ");
					}
				}
				else
				{
					// Mirrors the body branch of GetMethodParameters, using SingleParamName as the
					// argument.
					var bp = AllParameters.OfType<BodyParameter>().FirstOrDefault();
					if (bp != null && (bp.BodyParameterType != BodyParameterType.None && bp.ParameterType != ParameterType.Computed))
					{
						sb.Append(RestOperation.CodeName + "_");
						sb.Append(SingleParamName);
						sb.Append(", ");
					}
				}

				if (MatrixParameters.Count > 0)
				{
					foreach (var pp in MatrixParameters.Where(p => p.IsConstant == false && p.ParameterType != ParameterType.Computed))
					{
						sb.Append(RestOperation.CodeName + "_");
						sb.Append(pp.VariableName);
						sb.Append(", ");
					}
				}

				if (CustomHeaders != null && CustomHeaders.Count > 0)
				{
					foreach (var header in CustomHeaders.Where(header => header.IsConstant == false && header.ParameterType != ParameterType.Computed).OrderBy(q => !q.IsMandatory))
					{
						sb.Append(RestOperation.CodeName + "_");
						sb.Append(header.VariableName);
						sb.Append(", ");
					}
				}

				var allRequestAndGeneralHeaders = RestOperation.GeneralHeaders.AllHeaders.Cast<Header>().Union(RestOperation.RequestHeaders.AllHeaders.Cast<Header>()).ToList();
				var anyRequestOverridableHeaders = allRequestAndGeneralHeaders.Any(h => h.AllowOverride);
				if (anyRequestOverridableHeaders)
				{
					sb.Append(RestOperation.CodeName + "_");
					sb.Append("headers0508E54615D24A39B4150566747A9AE6");
					sb.Append(", ");
				}
				
				if (InternalParameters != null && InternalParameters.Count > 0)
				{
					foreach (var ip in InternalParameters.Where(p => p.IsConstant == false))
					{
						sb.Append(RestOperation.CodeName + "_");
						sb.Append(ip.VariableName);
						sb.Append(", ");
					}
				}
				
				var anyResponseOverridableContentHeaders = RestOperation.EntityHeaders.AllHeaders.Any(h => h.AllowOverride);
				if (anyResponseOverridableContentHeaders)
				{
					sb.Append(RestOperation.CodeName + "_");
					sb.Append("contentheaders0508E54615D2");
					sb.Append(", ");
				}

				var requiredOperations = RestOperation.RequiredOperationsIncludingInherited;
				if (requiredOperations.Any())
				{
					foreach (var op in requiredOperations)
					{
						// Each nested CallString has its trailing comma stripped, so a separator
						// is added before the next operation's arguments.
						if (sb.Length > 0 && sb.ToString().EndsWith(", ") == false)
						{
							sb.Append(", ");
						}
						sb.Append(op.Input.CallString);
					}
				}

				// Trim removes the trailing space of the last ", " and TrimEnd then drops the
				// comma; an operation with no arguments yields an empty string.
				return sb.ToString().Trim().TrimEnd(',');
			}
		}

		/// <summary>
		/// Makes a name unique within addedArguments by appending a counter. Example: with "id"
		/// already used, "id" becomes "id2"; if "id2" is also used, the next round appends 3,
		/// giving "id23", because n is appended to the already-extended name.
		/// </summary>
		private static string NewParameter(List<string> addedArguments, string name, Operation op, bool prefix)
		{
			var n = 2;
			while (addedArguments.Contains(name))
			{
				name = name + n;
				n++;
			}

			// The prefix is added after the uniqueness loop, and the prefixed form is what gets
			// recorded.
			if (prefix)
			{
				name = op.CodeName + "_" + name;
			}

			addedArguments.Add(name);
			return name;
		}

		/// <summary>
		/// Body parameter name.
		/// </summary>
		public string SingleParamName => "input0508E54615D24A39B4150566747A9AE6";

		/// <summary>
		/// Equality compares the parameter lists element by element, in order, using each
		/// parameter's Equals; RestOperation is not compared.
		/// </summary>
		public bool Equals(OperationInput other)
		{
			if (other is null)
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			if (AllParameters == null && other.AllParameters != null)
			{
				return false;
			}
			if (AllParameters != null && other.AllParameters == null)
			{
				return false;
			}
			if (AllParameters != null && other.AllParameters != null && AllParameters.SequenceEqual(other.AllParameters) == false)
			{
				return false;
			}

			// CustomHeaders is derived from AllParameters, so these checks only repeat what the
			// comparison above already established.
			if (CustomHeaders == null && other.CustomHeaders != null)
			{
				return false;
			}
			if (CustomHeaders != null && other.CustomHeaders == null)
			{
				return false;
			}
			if (CustomHeaders != null && other.CustomHeaders != null && CustomHeaders.SequenceEqual(other.CustomHeaders) == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The exact runtime type must match, so an instance of a derived type never equals a base
		/// instance.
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
			return Equals((OperationInput) obj);
		}

		/// <summary>
		/// Returns one constant for every instance, which is consistent with Equals but puts all
		/// instances in the same hash bucket.
		/// </summary>
		public override int GetHashCode()
		{
			return -1;
		}

		/// <summary>
		/// The static object.Equals handles null on either side before calling the virtual Equals.
		/// </summary>
		public static bool operator ==(OperationInput left, OperationInput right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(OperationInput left, OperationInput right)
		{
			return !Equals(left, right);
		}

		/// <summary>
		/// The copy is attached to the given operation. Parameters with a non-blank Reference are
		/// shared with the source instead of cloned; all others are cloned.
		/// </summary>
		public OperationInput Clone(Operation operation)
		{
			var result = new OperationInput(operation);
			result.AllParameters = AllParameters.Select(p => string.IsNullOrWhiteSpace(p.Reference) == false ? p : p.Clone()).ToList();
			return result;
		}
	}
}
