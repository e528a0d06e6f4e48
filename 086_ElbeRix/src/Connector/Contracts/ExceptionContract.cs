/*
 * Contract subtype that adds no members of its own.
 */
namespace ElbeRix.Connector.Contracts
{
  public class ExceptionContract : Contract
  {
  }
}
