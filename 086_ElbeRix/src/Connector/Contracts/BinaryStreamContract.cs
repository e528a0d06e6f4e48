/*
 * Marks contracts that accept binary stream trinkets.
 */
namespace ElbeRix.Connector.Contracts
{
  public class BinaryStreamContract : Contract
  {
  }
}
