/*
 * Adds a function signature, given once at construction, to the shared scope and expected-member
 * properties.
 */
namespace ElbeRix.Flow.Engine.Scripting.Designtime.CodeSensorContext
{
    class FunctionSignatureContext : CodeSensorContextBase
    {
        public IFunctionSignature Signature { get; private set; }

        public FunctionSignatureContext(IFunctionSignature signature)
        {
            Signature = signature;
        }
    }
}
