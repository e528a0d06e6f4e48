using System.Net.NetworkInformation;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace Elberix.Flow.Client.Web.Forms;

public class OnlineStatusProvider : IOnlinenessStatusProvider
{
  /// <summary>
  /// A cached interface is reused for at most one minute.
  /// </summary>
  private readonly TimeSpan _interval = TimeSpan.FromMinutes(1);
  private NetworkInterface? _cached;
  private DateTime _updated;

  public OnlineStatusProvider()
  {
    // Any change in network state drops the cache so the next check scans the interfaces again.
    NetworkChange.NetworkAvailabilityChanged += (_, _) => _cached = null;
    NetworkChange.NetworkAddressChanged += (_, _) => _cached = null;
  }

  public bool IsOnline()
  {
    return IsNetworkAvailable();
  }

  public async ValueTask WaitConnection(CancellationToken token)
  {
    // Polls every 100 ms; cancelling the token throws instead of returning.
    while (!IsOnline())
    {
      token.ThrowIfCancellationRequested();
      await Task.Delay(100, token);
    }
  }

  private bool IsNetworkAvailable(long minimumSpeed = 0)
  {
    if (OfflineStatusForm.ForceOffline)
    {
      return false;
    }
    
    // The cached interface is checked again before reuse, so an interface that has gone down is
    // not reported as online.
    if (_cached != null && (DateTime.Now - _updated) < _interval && IsOnline(_cached, minimumSpeed))
      // use cached value if it's less then 1 minute old and still is online
      return true;

    if (!NetworkInterface.GetIsNetworkAvailable())
      // no point into looping if no network
      return false;

    // re-loop to find if any is available
    foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
      if (IsOnline(ni, minimumSpeed))
        // yes, at least one is available
      {
        // The timestamp is refreshed only on a full scan, so reuse from the cache does not extend
        // the one-minute window.
        _cached = ni;
        _updated = DateTime.Now;
        return true;
      }

    return false;
  }

  private bool IsOnline(NetworkInterface ni, long minimumSpeed)
  {
    // is up ?
    if (ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
        ni.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
      return false;

    // is speed enough ?
    if (ni.Speed < minimumSpeed) return false;

    // an extra sanity check...
    if (ni.Description.Contains("virtual", StringComparison.OrdinalIgnoreCase) ||
        ni.Name.Contains("virtual", StringComparison.OrdinalIgnoreCase)) return false;

    if (ni.Description.Equals("Microsoft Loopback Adapter", StringComparison.OrdinalIgnoreCase))
      // this is useful when you have a local ASP.NET server and want to use Internet Connection Sharing on the computer that runs your ASP.NET server. When ICS is enabled the Microsoft Loopback Adapter might spoof the physical adapters state. For example, if your work computer is connected to the Internet through a 3G connection, the Microsoft Loopback Adapter will have the same status as the physical adapter. The fix is to manually change in the properties of the Microsoft Loopback Adapter its status to down. (found on the internet)
      return false;

    // ok, the nic seems to be fine
    _cached = ni;
    // Sets the cache without updating the timestamp.
    return true;
  }
}
