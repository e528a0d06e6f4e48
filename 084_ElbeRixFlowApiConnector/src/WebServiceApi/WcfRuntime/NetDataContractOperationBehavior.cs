/*
 * Swaps an operation's serializer for NetDataContractSerializer, which writes CLR type information
 * into the message. Both overrides therefore ignore the requested type and known-types list and
 * pass on only the root name and namespace. Each serializer gets a fresh ContractTypesBinder as
 * its Binder, which is consulted when type names are resolved during deserialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Xml;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime
{
    public class NetDataContractOperationBehavior : DataContractSerializerOperationBehavior
    {
        public NetDataContractOperationBehavior(OperationDescription operation) : base(operation)
        {
        }

        public NetDataContractOperationBehavior(OperationDescription operation, DataContractFormatAttribute dataContractFormatAttribute) 
            : base(operation, dataContractFormatAttribute)
        {
        }

        public override XmlObjectSerializer CreateSerializer(System.Type type, string name, string ns, IList<System.Type> knownTypes) 
            => new NetDataContractSerializer(name, ns) { Binder = new ContractTypesBinder() };

        public override XmlObjectSerializer CreateSerializer(System.Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<System.Type> knownTypes) 
            => new NetDataContractSerializer(name, ns) { Binder = new ContractTypesBinder() };
    }
}
