/*
 * Describes an output parameter of an operation, possibly with nested output parameters, and can
 * turn itself into a workflow variable. Unresolved descriptions stand for .NET types given
 * directly by the caller. Omitted children are dropped when the variable is built, and Clone
 * carries the output-specific settings over.
 */
namespace ElbeRix.Flow.ApiConnector.Contracts
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;

    using ElbeRix.Flow.Engine.Model.Variables;

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3", Name ="OutputParamterDescription", IsReference = true)]
    [DebuggerDisplay("Name: {Identifier,nq}, unresolved: {IsUnresolved}, dotnettype: {DotNetType.Name}")]
    public class OutputParamterDescription : MethodParameterDescription
    {
        /// <summary>
        /// The constructor receives Untyped, but the initializer then sets Type to variableType, so
        /// the result ends up with the passed variable type. The identifier is the type's full
        /// name.
        /// </summary>
        public static OutputParamterDescription GetUnresolvedOutputParameterDescription(Type ofType, WorkflowVariable.VariableType variableType)
        {
            return new OutputParamterDescription(ofType.FullName, "unresolved (" + ofType.FullName + ")", WorkflowVariable.VariableType.Untyped, new List<MethodParameterDescription>())
                            {IsUnresolved = true, DotNetType = ofType, Type = variableType};
        }

        [DataMember]
        public int RowLimit { get; set; } = -1;

        public OutputParamterDescription(string identifier, string displayName, WorkflowVariable.VariableType variableType = WorkflowVariable.VariableType.Simple, IList<MethodParameterDescription> complexContents = null)
            : base(identifier, displayName, variableType, complexContents)
        {
        }

        [DataMember]
        public bool Omitted { get; set; }

        /// <summary>
        /// Builds a new list on each access and keeps only children that are
        /// OutputParamterDescription, so indexes count just those.
        /// </summary>
        public IReadOnlyList<OutputParamterDescription> OutputParamterDescriptions => this.ComplexContents.OfType<OutputParamterDescription>().ToList();

        public OutputParamterDescription this[int i] => this.OutputParamterDescriptions[i];

        /// <summary>
        /// Uses First, so an unknown identifier throws InvalidOperationException, and on duplicates
        /// the first match wins.
        /// </summary>
        public OutputParamterDescription this[string identifier] => this.OutputParamterDescriptions.First(op => op.Identifier == identifier);

        public WorkflowVariable GetAsWorkflowVariable(string name = null)
        {
            // Keeps any description that is not an output description, and every output
            // description whose Omitted is false.
            bool PredicateWhetherToIncludeParameter(MethodParameterDescription description)
            {
                var castedDescription = description as OutputParamterDescription;

                return castedDescription == null || !castedDescription.Omitted;
            }

            return this.GetAsWorkflowVariable<MethodParameterDescription>(PredicateWhetherToIncludeParameter, name);
        }

        /// <summary>
        /// Null arguments keep the current identifier and display name. ComplexContents is passed
        /// to the constructor as is.
        /// </summary>
        public OutputParamterDescription Clone(string newIdentifier = null, string newDisplayname = null)
        {
            return new OutputParamterDescription(newIdentifier ?? this.Identifier, newDisplayname ?? this.DisplayName, this.Type, this.ComplexContents)
                   {Omitted = this.Omitted, RowLimit = this.RowLimit, DotNetTypeName = this.DotNetTypeName, IsUnresolved = this.IsUnresolved, DotNetType = this.DotNetType};
        }
    }
}
