  /*
   * Gets one location reading. It starts the watcher and completes with the first reported
   * location, or with the watcher's current location on error. If the timeout passes first, it
   * returns the location the watcher held right after starting, and the finally block stops the
   * watcher in every case.
   */
  using System;
  using Cirrious.MvvmCross.Plugins.Location;
  using System.Threading.Tasks;
  using ElbeRix.Flow.Client.Core.Services.Interfaces;

  namespace ElbeRix.Flow.Client.Core.Services
  {
    class LocationService : ILocationService
    {
      readonly IMvxLocationWatcher locationWatcher;

      public LocationService(IMvxLocationWatcher locationWatcher)
      {
        this.locationWatcher = locationWatcher;
      }

      public async Task<MvxGeoLocation> GetCurrentLocationOrNull(int timeoutMilliseconds)
      {
        var tcs = new TaskCompletionSource<MvxGeoLocation>();

        locationWatcher.Start(new MvxLocationOptions(), loc => {
          tcs.TrySetResult(loc);
        }, locError => {
          tcs.TrySetResult(locationWatcher.CurrentLocation);
        });

        // Read just after Start; this is what the method returns when the timeout wins.
        var lastLocation = locationWatcher.CurrentLocation;
        var task = tcs.Task;

        try
        {
          var timer = Task.Delay(timeoutMilliseconds);

          var t = await Task.WhenAny(timer, task);
          if (t == task) {
            return task.Result;
          } else {
            return lastLocation;
          }
        }
        finally
        {
          locationWatcher.Stop();
        }
      }
    }
  }
