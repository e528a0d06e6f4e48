/*
 * Trinket holding an ordered list of member trinkets.
 */
using System.Collections.Generic;

namespace ElbeRix.Connector.Data
{
  public class TupleTrinket : Trinket
  {
    #region Constructors

    public TupleTrinket()
    {
      // Members starts as an empty list, so items can be added without a null check.
      Members = new List<Trinket>();
    }

    #endregion

    #region Properties

    public IList<Trinket> Members { get; set; }

    #endregion

    #region Overrides

    public override object ToNativeType()
    {
      throw new System.NotImplementedException();
    }

    #endregion
  }
}
