/*
 * Exceptions for trinket lookup and comparison failures.
 */
using System.Collections.Generic;

namespace ElbeRix.Connector.Data
{
  /// <summary>
  /// Derives from KeyNotFoundException, so handlers for missing dictionary keys also catch it.
  /// </summary>
  public class TrinketNotFoundException : KeyNotFoundException
  {
    public TrinketNotFoundException()
    {
    }

    public TrinketNotFoundException(string trinketName) : base(string.Format("Could not find trinket: {0}", trinketName))
    {
    }
  }

  public class InvalidComparisonException : System.Exception
  {
    /// <summary>
    /// A null type is shown as "null" in the message, not dereferenced.
    /// </summary>
    public InvalidComparisonException(System.Type type1, System.Type type2) : base(string.Format("Unable to compare the types '{0}' and '{1}'",
      type1 == (System.Type) null ? "null" : type1.Name, type2 == (System.Type) null ? "null" : type2.Name))
    {
    }
  }
}
