/*
 * Context that adds a function signature to the inherited scope and variables; the constructor
 * sets it once.
 */
namespace ElbeRix.Flow.Engine.Scripting.Designtime.CodeSensorContext
{
    internal class FunctionSignatureContext : CodeSensorContextBase
    {
        public FunctionSignatureContext(IFunctionSignature signature)
        {
            Signature = signature;
        }

        public IFunctionSignature Signature { get; private set; }
    }
}
