/*
 * Declares one awaitable call that returns a SharedCustomerExtendedInfo object.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Client.Admin
{
  public interface ICustomerExtendedInfoProvider
  {
    Task<SharedCustomerExtendedInfo> GetCustomerExtendedInfo();
  }
}
