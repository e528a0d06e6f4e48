/*
 * Carries a compilation failure as an exception, optionally holding the CompilationResults behind
 * it so callers can read the compiler's output and diagnostics. The constructor that takes only
 * results builds its message from the diagnostics that are not warnings, joining their texts with
 * newlines. The results survive binary serialization: GetObjectData and the protected
 * serialization constructor write and read them under the same key.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector.Compiler
{
    [Serializable]
    public class CompilationErrorException : Exception
    {
        public CompilationErrorException()
            : base("Compilation failed due to an unknown error.")
        {
        }

        public CompilationErrorException(string message)
            : base(message)
        {
        }

        public CompilationErrorException(string message, CompilationResults results)
            : base(message)
        {
            CompilationResults = results;
        }

        public CompilationErrorException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Example: with two non-warning diagnostics whose texts are "A" and "B", the message ends
        /// with "A" and "B" on separate lines after the semicolon. Passing null results throws,
        /// because Errors is read before the base call.
        /// </summary>
        public CompilationErrorException(CompilationResults results)
            : base(string.Format(
                "Compilation failed with {0} errors and {1} warnings; {2}",
                results.Errors.Count(err => !err.IsWarning),
                results.Errors.Count(err => err.IsWarning),
                string.Join(
                    Environment.NewLine,
                    results.Errors.Where(error => !error.IsWarning).Select(er => er.ErrorText))))
        {
            CompilationResults = results;
        }

        public CompilationResults CompilationResults { get; }

        protected CompilationErrorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData. The as cast leaves the property
            // null if the stored value is not a CompilationResults.
            CompilationResults = info.GetValue("CompilationResults", typeof(CompilationResults)) as CompilationResults;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("CompilationResults", CompilationResults);
        }
    }
}
