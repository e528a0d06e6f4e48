/*
 * Describes a form-data parameter whose kind always reads FormData and ignores assignment.
 * FormParameterType exposes the shared ParameterType through the narrower form enum. Reads convert
 * by member name and fall back to String, while writes convert by numeric value, so both enums
 * need equal numbers for members with the same name.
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
    public class FormParameter: Parameter
    {
        [Category("General")]
        [DisplayName("Parameter kind")]
        public override ParameterKind ParameterKind
        {
            get { return ParameterKind.FormData; }
            // Discarded, so a stored or edited kind cannot turn a form parameter into another
            // kind.
            set
            {

            }
        }

        [Category("Data type")]
        [DisplayName("Type")]
        public FormParameterType FormParameterType
        {
            get
            {
                // A ParameterType name with no match in FormParameterType yields String rather
                // than an error.
                if (!Enum.TryParse(ParameterType.ToString(), out FormParameterType formParameterType))
                {
                    return FormParameterType.String;
                }
                else
                {
                    return formParameterType;
                }

            }
            set
            {
                ParameterType = (ParameterType)value;
        }

        }






    }
}
