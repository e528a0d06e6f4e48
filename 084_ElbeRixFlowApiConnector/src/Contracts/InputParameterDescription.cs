namespace ElbeRix.Flow.ApiConnector.Contracts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    using ElbeRix.Flow.Engine.Model.Variables;

    /// <summary>
    /// An input of an operation: how it is described to the designer (mandatory, default, allowed
    /// values) and the value the task configures for it (RuntimeValue).
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3", IsReference = true)]
    public class InputParameterDescription : MethodParameterDescription
    {
        /// <summary>
        /// A placeholder for a .NET type that is not mapped yet, as for outputs.
        /// </summary>
        public static InputParameterDescription GetUnresolvedInputParameterDescription(Type ofType, WorkflowVariable.VariableType variableType)
        {
            return new InputParameterDescription(ofType.FullName, "unresolved (" + ofType.FullName + ")", variableType, new List<MethodParameterDescription>())
                   {IsUnresolved = true, DotNetType = ofType};
        }

        public InputParameterDescription(string identifier, string displayName, WorkflowVariable.VariableType variableType = WorkflowVariable.VariableType.Simple,
            IList<MethodParameterDescription> complexContents = null, bool isMandatory = false)
            : base(identifier, displayName, variableType, complexContents)
        {
            IsMandatory = isMandatory;
        }

        [DataMember]
        public bool IsMandatory { get; set; }

        [DataMember]
        public string DefaultValue { get; set; }

        [DataMember]
        public string[] AllowedValues { get; set; }

        [DataMember]
        public RuntimeConfiguration RuntimeValue { get; set; } = new RuntimeConfiguration();

        [DataMember]
        public string ValidationPattern { get; set; }

        /// <summary>
        /// A password: shown masked and never written in plain text.
        /// </summary>
        [DataMember]
        public bool IsProtected { get; set; }

        [DataMember]
        public bool CanBeConfigurationReference { get; set; }

        /// <summary>
        /// The dotted property path read from the connector's configuration object when the
        /// runtime value is in ConfigurationMapping mode.
        /// </summary>
        [DataMember]
        public string ConfigurationMapping { get; set; }

        /// <summary>
        /// Numbers given with leading zeros keep them (they are passed on as text).
        /// </summary>
        [DataMember]
        public bool AllowLeadingZero { get; set; }

        public InputParameterDescription this[int i] => this.InputParameterDescriptions[i];

        public IReadOnlyList<InputParameterDescription> InputParameterDescriptions => this.ComplexContents.OfType<InputParameterDescription>().ToList();

        /// <summary>
        /// Shares ComplexContents with this instance, as OutputParamterDescription.Clone does.
        /// </summary>
        public InputParameterDescription Clone(string newIdentifier, string newDisplayName, string newDefaultValue, bool isMandatory)
        {
            return new InputParameterDescription(newIdentifier, newDisplayName, this.Type, this.ComplexContents, isMandatory)
                   {DefaultValue = newDefaultValue, AllowedValues = this.AllowedValues, RuntimeValue = this.RuntimeValue, ValidationPattern = this.ValidationPattern,
                    IsProtected = this.IsProtected, CanBeConfigurationReference = this.CanBeConfigurationReference, ConfigurationMapping = this.ConfigurationMapping, AllowLeadingZero = this.AllowLeadingZero, DotNetTypeName = this.DotNetTypeName,
                    IsUnresolved = this.IsUnresolved, DotNetType = this.DotNetType, DotNetTypeNameOfInnerType = this.DotNetTypeNameOfInnerType};
        }
    }
}
