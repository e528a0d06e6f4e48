/*
 * Two exceptions report a bad call to a named function: one marks an argument of the wrong type by
 * its position, and the other marks a wrong argument count.
 */
using System;

namespace ElbeRix.Workflow.Scripting
{
    class FunctionSignatureException : Exception
    {
        public string FunctionName { get; set; }

        /// <summary>
        /// Zero-based, like the argument lists it indexes.
        /// </summary>
        public int ParameterIndex { get; set; }

        public FunctionSignatureException(string functionName, int parameterIndex)
            : base(string.Format("Parameter {0} of function {1} has incorrect type", (parameterIndex + 1).ToString(), functionName))
        {
            FunctionName = functionName;
            ParameterIndex = parameterIndex;
        }
    }

    class FunctionParameterCountException : Exception
    {
        public string FunctionName { get; set; }

        public FunctionParameterCountException(string functionName)
            : base(string.Format("Function {0} has the wrong number of parameters", functionName))
        {
            FunctionName = functionName;
        }
    }
}
