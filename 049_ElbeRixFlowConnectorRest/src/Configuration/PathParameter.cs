/*
 * Path parameter whose kind is fixed to Path; its type and array format appear through
 * path-specific enums that read and write the base ParameterType and CollectionFormat.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/rest/1.1")]
    public class PathParameter : Parameter
    {
        [Category("General")]
        [DisplayName("Parameter kind")]
        public override ParameterKind ParameterKind
        {
            get => ParameterKind.Path;
            // Assignments are discarded, so neither deserialization nor an editor can change the
            // kind.
            set { }
        }

        [DisplayName("Type")]
        [Category("Data type")]
        public PathParameterType PathParameterType
        {
            // The getter converts by member name, falling back to String when the base type has no
            // path counterpart; the setter casts by numeric value.
            get => Enum.TryParse(ParameterType.ToString(), out PathParameterType result) ? result : PathParameterType.String;
            set => ParameterType = (ParameterType)value;
        }

        [DisplayName("Array item separation format")]
        [Category("Array options")]
        public PathParameterCollectionFormat PathParameterCollectionFormat
        {
            // The same mapping applies here, with Csv as the fallback for formats that have no
            // path member.
            get => Enum.TryParse(CollectionFormat.ToString(), out PathParameterCollectionFormat result) ? result : PathParameterCollectionFormat.Csv;
            set => CollectionFormat = (ParameterCollectionFormat)value;
        }
    }
}
