/*
 * Describes a parameter whose kind is fixed to Internal, whose Name mirrors DisplayName and which
 * starts out optional. Its type is chosen from InternalParameterType, which maps by name onto the
 * shared ParameterType. For Object parameters, GetDotNetTypeName derives the type name from the
 * attached Model and substitutes Model.Undefined when none is set.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Rest.ProjectTool;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using ClassBuilder;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls;
namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [DataContract(Namespace = @"http://elberix.se/connector/rest/1.1",
        IsReference = true)]

    public class InternalParameter : Parameter
    {
        public InternalParameter()
        {
            IsMandatory = false;
        }

        /// <summary>
        /// Serialized under Name, the value written is DisplayName. Any value assigned or read back
        /// is discarded, so DisplayName is the only source.
        /// </summary>
        [DataMember]
        [Category("General")]
        [DisplayName("Name")]
        public override string Name
        {
            get { return DisplayName;}
            set
            {

            }
        }

        [Category("General")]
        [DisplayName("Parameter kind")]
        public override ParameterKind ParameterKind
        {
            get { return ParameterKind.Internal; }
            set
            {

            }
        }

        [Category("Data type")]
        [DisplayName("Type")]
        public InternalParameterType InternalParameterType
        {
            get
            {
                // A ParameterType name with no InternalParameterType counterpart reads as String.
                if (!Enum.TryParse(ParameterType.ToString(), out InternalParameterType internalParameterType))
                {
                    return InternalParameterType.String;
                }
                else
                {
                    return internalParameterType;
                }

            }
            set
            {
                // Casts by number, so members with the same name must carry equal values in both
                // enums for get and set to agree.
                ParameterType = (ParameterType)value;
        }

        }

        [Category("Data type")]
        [DataMember]
        [DisplayName("Custom specification")]
        public string CustomSpecification { get; set; }
        
        /// <summary>
        /// Read by GetDotNetTypeName only when ParameterType is Object.
        /// </summary>
        [Category("Data type")]
        [DataMember]
        [DisplayName("Model")]
        public Model Model { get; set; }

        /// <summary>
        /// A null Model is replaced with Model.Undefined and the assignment stays on the property,
        /// so reading the type name can change the object. Every non-Object type uses the base
        /// mapping.
        /// </summary>
        public override string GetDotNetTypeName()
        {
            if (ParameterType == ParameterType.Object)
            {
                if (Model == null)
                {
                    Model = Model.Undefined;
                }
                // Undefined models keep their bare type name; others get the generated namespace,
                // e.g. "Order" becomes "ElbeRix.Connector.Generated.Rest.Model.Order".
                if (Model.Name == Model.Undefined.Name)
                {
                    return Model.TypeName;
                }
                return $"ElbeRix.Connector.Generated.Rest.Model.{Model.TypeName}";
            }

            return base.GetDotNetTypeName();
        }
    }
}
