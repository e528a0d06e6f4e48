/*
 * Holds user-written C# code for a computed parameter and builds the text needed to declare and
 * call a method around it. GetParameters collects typed names from the operation's other
 * non-computed inputs. It then adds, for each required operation, that operation's internal inputs
 * and its output. GetSignature turns that list into a method header, and GetCallSignature emits
 * arguments in the same order so the call lines up with the declaration. GetSignatureForContainer
 * builds a header from a container's required operations only, and equality and hashing use
 * Identifier and Code.
 */
using System.Text;

namespace ElbeRix.Flow.Connector.Rest.Configuration;

[DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
public class ComputedParameterCode : IExtensibleDataObject, IEquatable<ComputedParameterCode>
{
    [DataMember]
    [DisplayName("c# code")]
    [Category(CategoryConstants.DataType)]
    public string Code { get; set; } = string.Empty;

    /// <summary>
    /// Names the generated static method and is the base of the DTO class name and the domain
    /// method name below.
    /// </summary>
    [DataMember]
    public string? Identifier { get; set; }

    public string GetSignatureForContainer(OperationContainer? operationContainer, Parameter owningParameter)
    {
        var parameterStringBuilder = new StringBuilder();
        // With no container the header gets an empty parameter list.
        if (operationContainer != null)
        {
            foreach (var service in operationContainer.RequiredOperationsIncludingInherited)
            {
                foreach (var parameter in service.Input.InternalParameters)
                {
                    parameterStringBuilder.Append(parameter.GetDotNetTypeName());
                    parameterStringBuilder.Append(" ");
                    // The CodeName prefix keeps same-named inputs of different required operations
                    // apart, e.g. CodeName Lookup and parameter id give Lookup_id if
                    // GetValidIdentifier leaves id unchanged.
                    parameterStringBuilder.Append(service.CodeName + "_" + ConnectorProject.GetValidIdentifier(parameter.Name));
                    parameterStringBuilder.Append(",");
                }
                parameterStringBuilder.Append(service.Output.OutputTypeName);
                parameterStringBuilder.Append(" ");
                parameterStringBuilder.Append(service.CodeOutputName);
                parameterStringBuilder.Append(",");
            }
        }


        // Replace strips every occurrence of owningParameter_, so owningParameter_total yields
        // Compute_total; TrimEnd removes the comma after the last parameter, turning "int a,string
        // b," into "int a,string b".
        return "private string Compute_" + owningParameter.VariableName.Replace("owningParameter_","") + "(" + parameterStringBuilder.ToString().TrimEnd(',') + ")";
    }

    public List<Tuple<string, string>> GetParameters(Operation operation, Parameter owningParameter)
    {
        var returnValue = new List<Tuple<string, string>>();      
        // The owning parameter and all computed parameters are left out, so a computed value never
        // receives itself or another computed value as input.
        var allInputParameters = operation.Input.AllParameters.Where(qp => qp != owningParameter && qp.ParameterType != ParameterType.Computed).ToList();
        foreach (var inputParameter in allInputParameters)
        {
            returnValue.Add(new Tuple<string, string>(inputParameter.GetDotNetTypeName(), ConnectorProject.GetValidIdentifier(inputParameter.Name)));
        }
        foreach (var service in operation.RequiredOperationsIncludingInherited)
        {
            foreach (var parameter in service.Input.InternalParameters)
            {
                returnValue.Add(new Tuple<string, string>(parameter.GetDotNetTypeName(), service.CodeName + "_" + ConnectorProject.GetValidIdentifier(parameter.Name)));
            }
            // Each required operation's output follows its internal inputs.
            returnValue.Add(new Tuple<string, string>(service.Output.OutputTypeName, service.CodeOutputName));
        }
        return returnValue;
    }

    public string GetSignature(Operation operation, Parameter owningParameter, bool forCodeGen = false)
    {
        var parameterStringBuilder = new StringBuilder();
        foreach (var parameter in GetParameters(operation, owningParameter))
        {
            parameterStringBuilder.Append(parameter.Item1);
            parameterStringBuilder.Append(" ");
            parameterStringBuilder.Append(parameter.Item2);
            parameterStringBuilder.Append(",");
        }


        if (forCodeGen)
        {
            // For code generation the method is internal static and named by Identifier; otherwise
            // it is a private Compute_ method named from the owning parameter.
            return "internal static string " + Identifier + "(" + parameterStringBuilder.ToString().TrimEnd(',') + ")";
        }
        return "private string Compute_" + owningParameter.VariableName.Replace("owningParameter_", "") + "(" + parameterStringBuilder.ToString().TrimEnd(',') + ")";

    }

    internal string GetSafeDomainMethodSignature()
    {
        // Appends a fixed suffix to Identifier; a null Identifier yields the suffix alone.
        return Identifier + "_BA2D170C1C604E1BB33BC9DFA868AF22";
    }

    internal string GetDtoClassName()
    {
        // A null Identifier yields just _DTO.
        return Identifier + "_DTO";
    }

    public string GetCallSignature(ConnectorProject project, Operation operation, Parameter owningParameter)
    {
        var parameterStringBuilder = new StringBuilder();
        if (operation != null)
        {
            // Uses the same filter as GetParameters, so the arguments match the declared
            // parameters by position.
            foreach (var parameter in operation.Input.AllParameters.Where(qp => qp != owningParameter && qp.ParameterType != ParameterType.Computed))
            {
                if (parameter is BodyParameter bodyParameter)
                {
                    // A body parameter is passed as the operation input's single parameter name
                    // rather than its own variable name.
                    parameterStringBuilder.Append(operation.Input.SingleParamName);
                }
                else
                {
                    parameterStringBuilder.Append(parameter.VariableName);
                }
                parameterStringBuilder.Append(",");
            }
        }

        if (operation != null)
        {
            foreach (var service in operation.RequiredOperationsIncludingInherited)
            {
                foreach (var parameter in service.Input.InternalParameters)
                {
                    parameterStringBuilder.Append(service.CodeName + "_" + parameter.VariableName);
                    parameterStringBuilder.Append(",");
                }
                parameterStringBuilder.Append(service.CodeOutputName);
                parameterStringBuilder.Append(",");
            }
        }

        // A null operation gives an empty string; otherwise Trim and TrimEnd drop the trailing
        // comma.
        return parameterStringBuilder.ToString().Trim().TrimEnd(',');
    }

    public ExtensionDataObject? ExtensionData { get; set; }

    public bool Equals(ComputedParameterCode? other)
    {
        if (other == null)
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        return Identifier == other.Identifier && Code == other.Code;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(null, obj))
        {
            return false;
        }
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        if (obj.GetType() != GetType())
        {
            return false;
        }
        return Equals((ComputedParameterCode)obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // The 397 multiplier and XOR mix both fields, null fields count as 0, and unchecked
            // lets overflow wrap instead of throwing.
            return ((Identifier != null ? Identifier.GetHashCode() : 0) * 397)
                 ^ (Code != null ? Code.GetHashCode() : 0);
        }
    }

    public static bool operator ==(ComputedParameterCode? left, ComputedParameterCode? right)
    {
        return Equals(left, right);
    }

    public static bool operator !=(ComputedParameterCode? left, ComputedParameterCode? right)
    {
        return Equals(left, right) == false;
    }
}
