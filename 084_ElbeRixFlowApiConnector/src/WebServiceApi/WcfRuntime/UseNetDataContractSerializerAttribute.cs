/*
 * An operation attribute that, when WCF applies behaviors on either the client or the service
 * side, swaps the operation's data contract serializer behavior for
 * NetDataContractOperationBehavior. The binding-parameter and validation hooks do nothing.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime
{
    /// <summary>
    /// Behavior that replaces the DataContractSerializerOperationBehavior from an operation with NetDataContractOperationBehavior
    /// </summary>
    public class UseNetDataContractSerializerAttribute : Attribute, IOperationBehavior
    {
        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
            ReplaceDataContractSerializerOperationBehavior(operationDescription);
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            ReplaceDataContractSerializerOperationBehavior(operationDescription);
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        static void ReplaceDataContractSerializerOperationBehavior(OperationDescription operationDescription)
        {
            // Find matches the first behavior assignable to the base serializer behavior, so a
            // replacement that is already installed is found too and is swapped for a fresh one.
            var dcsOperationBehavior = operationDescription.Behaviors.Find<DataContractSerializerOperationBehavior>();
            if (dcsOperationBehavior != null)
            {
                operationDescription.Behaviors.Remove(dcsOperationBehavior);
                // The replacement is built from the operation alone, so settings held by the
                // removed behavior, such as its format attribute, are not carried over.
                operationDescription.Behaviors.Add(new NetDataContractOperationBehavior(operationDescription));
            }
        }
    }
}
