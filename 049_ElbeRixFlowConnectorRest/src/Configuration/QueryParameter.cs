/*
 * Query parameter whose kind is fixed to Query and ignores writes; QueryParameterType reads the
 * base type by member name, falling back to String, and writes it by numeric cast.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/rest/1.1")]
    public class QueryParameter : Parameter
    {
        [Category("General")]
        [DisplayName("Parameter kind")]
        public override ParameterKind ParameterKind
        {
            get => ParameterKind.Query;
            set { }
        }

        [DisplayName("Type")]
        [Category("Data type")]
        public QueryParameterType QueryParameterType
        {
            get => Enum.TryParse(ParameterType.ToString(), out QueryParameterType result) ? result : QueryParameterType.String;
            set => ParameterType = (ParameterType)value;
        }
    }
}
