/*
 * Carries an operation type string, plus a constant name for the input.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.VisualPlanning
{
  public class SharedOperationInput
  {
    public const String OPERATION_INPUT_NAME = "OperationInput";
    public String OperationType { get; set; }
  }
}
