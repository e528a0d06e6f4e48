using System;

namespace ElbeRix.Connector.Data
{
    /// <summary>
    /// Defines an exception that is thrown whenever an invalid comparison attempt is made.
    /// </summary>
    public class InvalidComparisonException : Exception
    {
        public InvalidComparisonException(Type type1, Type type2)
            : base(string.Format("Unable to compare the types '{0}' and '{1}'", type1 == null ? "null" : type1.Name, type2 == null ? "null" : type2.Name))
        {
        }
    }
}
