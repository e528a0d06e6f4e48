/*
 * Contract subtype that adds no members of its own.
 */
using ElbeRix.Connector.Data;

namespace ElbeRix.Connector.Contracts
{
  public class IdentityContract : Contract
  {
  }
}
