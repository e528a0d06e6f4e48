/*
 * Exception with the fixed message "Not a number."
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data {
    public class NotANumberException : Exception {
        public NotANumberException() : base("Not a number.") {}
    }
}
