/*
 * Data-contract enum of runtime modes; every member is an EnumMember so serialization accepts it,
 * and Unassigned is 0, so an unset field reads as Unassigned.
 */
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.ApiConnector.Contracts
{
    [DataContract]
    public enum RuntimeMode
    {
        [EnumMember]
        Unassigned = 0,

        [EnumMember]
        VariableMapping = 1,

        [EnumMember]
        Constant = 2,

        [EnumMember]
        CustomRecordMapping = 3,

        [EnumMember]
        CustomTableMapping = 4,

        [EnumMember]
        SingleRowMapping = 5,

        [EnumMember]
        IteratorMapping = 6,

        [EnumMember]
        ConfigurationMapping = 7
    }
}
