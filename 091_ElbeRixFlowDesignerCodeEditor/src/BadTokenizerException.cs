/*
 * An exception type that carries only a message, passed to Exception.
 */
using System;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    class BadTokenizerException:Exception
    {
        public BadTokenizerException(string message) : base(message)
        {
        }
    }
}
