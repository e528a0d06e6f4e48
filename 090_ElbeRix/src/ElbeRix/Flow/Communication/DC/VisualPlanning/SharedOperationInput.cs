/*
 * Operation type text with its fixed name constant "OperationInput".
 */
namespace ElbeRix.Flow.Communication.DC.VisualPlanning
{
    public class SharedOperationInput
    {
        public const string OPERATION_INPUT_NAME = "OperationInput";
        public string OperationType { get; set; }
    }
}
