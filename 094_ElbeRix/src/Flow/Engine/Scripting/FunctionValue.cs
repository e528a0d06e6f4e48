/*
 * Adapts a delegate into a native function value. Also defines the exceptions for unknown
 * functions, wrongly typed parameters and wrong parameter counts.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Runtime;

namespace ElbeRix.Flow.Engine.Scripting
{
    class FuncNativeFunctionValue : NativeFunctionValue
    {
        private readonly Func<IDictionary<string, IValue>, IValue> _func;

        public FuncNativeFunctionValue(string signature, Func<IDictionary<string, IValue>, IValue> func)
            : base(signature)
        {
            _func = func;
        }

        /// <summary>
        /// No checking happens here; the argument dictionary is passed to the delegate as it is.
        /// </summary>
        protected override IValue Execute(IDictionary<string, IValue> args)
        {
            return _func.Invoke(args);
        }
    }

    internal class UnknownFunctionException : Exception
    {
        public UnknownFunctionException(string functionName) :
            base(string.Format("Unknown function \'{0}\'", functionName))
        {
        }
    }

    internal class FunctionSignatureException : Exception
    {
        public string FunctionName { get; set; }
        public int ParameterIndex { get; set; }

        /// <summary>
        /// The message numbers parameters from 1, while ParameterIndex keeps the 0-based value. For
        /// index 0 of function f the message reads "Parameter 1 of function f has incorrect type".
        /// </summary>
        public FunctionSignatureException(string functionName, int parameterIndex) :
        base(string.Format("Parameter {0} of function {1} has incorrect type", (parameterIndex+ 1).ToString(), functionName))
        {
            FunctionName = functionName;
            ParameterIndex = parameterIndex;
        }
    }

    internal class FunctionParameterCountException : Exception
    {
        public string FunctionName { get; set; }

        public FunctionParameterCountException(string functionName) :
        base(string.Format("Function {0} has the wrong number of parameters", functionName))
        {
            FunctionName = functionName;
        }
    }
}
