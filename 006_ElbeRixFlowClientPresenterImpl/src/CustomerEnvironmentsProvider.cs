/*
 * Caches customer environments fetched from the environment service while no login result is held
 * in memory; once a login result exists, its environments are served instead. LoadEnvironments
 * runs under a one-slot semaphore, so concurrent loads run one at a time and a later one finds the
 * cache filled and skips the request.
 */
using Client.Core;
using Client.Core.Login;
using Client.Core.Network;
using ElbeRix.Flow.Client.Presenter.Impl.Login;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class CustomerEnvironmentsProvider : ICustomerEnvironmentsProvider, ICustomerEnvironmentServiceProvider
{
  private readonly ICustomerEnvironmentService _customerEnvironmentService;
  private readonly ILoginStateMemoryReader _loginStateMemoryReader;
  private readonly ISessionResolver _sessionResolver;
  private readonly ICancellationStateQuerist _cancellationStateQuerist;
  private readonly SemaphoreSlim _lockSemaphore = new(1, 1);

  private IReadOnlyCollection<CustomerEnvironment> _customerEnvironments = [];

  public CustomerEnvironmentsProvider(ICustomerEnvironmentService customerEnvironmentService, ILoginStateMemoryReader loginStateMemoryReader, ISessionResolver sessionResolver, ICancellationStateQuerist cancellationStateQuerist)
  {
    _customerEnvironmentService = customerEnvironmentService;
    _loginStateMemoryReader = loginStateMemoryReader;
    _sessionResolver = sessionResolver;
    _cancellationStateQuerist = cancellationStateQuerist;
  }

  public async ValueTask LoadEnvironments()
  {
    await _lockSemaphore.WaitAsync();
    try
    {
      // Fetches only when the cache is empty and no login result exists; a failed session lookup
      // leaves the cache empty, so the next call tries again.
      if (_customerEnvironments.Count == 0 && !_loginStateMemoryReader.TryGetLoginResult(out _))
      {
        var sessionResult = await _sessionResolver.GetSession();
        if (sessionResult.TryGetSuccess(out var state))
        {
          // The token is read before the request, but the request itself runs with
          // CancellationToken.None; if cancellation was requested meanwhile, the fetched list is
          // discarded.
          var cancellationToken = _cancellationStateQuerist.GetToken();
          var customerEnvironments = await _customerEnvironmentService.GetEnvironments(state!.TokenState.Installation, state.TokenState.AccessToken, CancellationToken.None);
          if (cancellationToken.IsCancellationRequested)
          {
            return;
          }

          _customerEnvironments = customerEnvironments;
        }
      }
    }
    finally
    {
      _lockSemaphore.Release();
    }
  }

  public IEnumerable<CustomerEnvironment> GetEnvironments()
  {
    // A login result in memory takes precedence over the cached list.
    if (_loginStateMemoryReader.TryGetLoginResult(out var loginResult))
    {
      return loginResult!.Environments;
    }
    return _customerEnvironments;
  }

  public void ClearEnvironments()
  {
    // An empty list makes the next LoadEnvironments fetch again.
    _customerEnvironments = new List<CustomerEnvironment>();
  }
}
