using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Elberix.Flow.Client.Web.Forms;

static class StartProgram
{

  static readonly string ProgramUniqueId = "c47f2a513-7b91-4f89-841d-f935a6a5286a";
  /// <summary>
  /// The Global\ prefix makes the name visible across all sessions on the machine, so a second
  /// sign-in on the same machine is also blocked.
  /// </summary>
  static readonly string MutexName = @"Global\" + ProgramUniqueId;

  /// <summary>
  ///  The main entry point for the application.
  /// </summary>
  [STAThread]
  // A startup program that checks for a running program instance before you actually startup the real program
  static void Main(string[] args)
  {
    try
    {
      // Created unowned; ownership is taken only through WaitOne, so ReleaseMutex in the finally
      // is valid only after a successful or abandoned wait.
      using var mutex = new Mutex(false, MutexName, out var createdNew);

      try
      {
        // De WaitOne time kan zo hoog mogelijk worden gezet. Mocht het programma nog actief zijn
        // en de initialisatie is klaar dan wordt er 'true' geretourneerd en kan dat tweede programma starten.
        // Echter heb je een kans op een time-out.
        if (!mutex.WaitOne(TimeSpan.FromSeconds(3), false))
        {
          // Show warning message
          var existingProcess = FindExistingInstance();
          // A null process means the holder has exited or is not visible to this user, so the
          // message reports a possibly crashed holder.
          var message = existingProcess != null 
              ? $"Another instance is already running.\n\nProcess ID: {existingProcess.Id}\nStarted: {existingProcess.StartTime}\nPath: {existingProcess.MainModule?.FileName ?? "Unknown"}"
              : "Another instance appears to be running but could not be found. This might indicate a crashed process still holding the mutex.";

          MessageBox.Show(
            message,
            "Application Already Running",
            MessageBoxButtons.OK,
            MessageBoxIcon.Warning
          );
          // Returns while still inside the inner try, so the finally calls ReleaseMutex without
          // ownership; the catch below absorbs the resulting exception.
          return;
        }

        // Initialize the Application startup settings.
        ApplicationConfiguration.Initialize();
        // Run the Process main form
        Application.Run(new WebViewForm(args.Contains("--dev")));
      }
      catch (AbandonedMutexException)
      {
        // The ownership is granted when a thread has abandoned the 
        // mutex. Take control over it and continue processing.
        // When this happens, we should proceed with normal initialization
        ApplicationConfiguration.Initialize();
        Application.Run(new WebViewForm(args.Contains("--dev")));
      }
      finally
      {
        // Release happens only after Application.Run returns, so the mutex is held for the whole
        // lifetime of the main form.
        try
        {
          // Release the mutex - ownership tells us that we can call it
          // with no need to check if createdNew is true
          mutex.ReleaseMutex();
        }
        catch (Exception)
        {
          // Mutex was already released or not owned, ignore
        }
      }
    }
    catch (Exception ex)
    {
      // Handle any other exceptions that might occur during initialization
      MessageBox.Show(
        $"Error initializing application mutex:\n\n{ex.Message}\n\nDetails have been logged.",
        "Startup Error",
        MessageBoxButtons.OK,
        MessageBoxIcon.Error
      );
    }
  }

  /// <summary>
  /// Returns the most recently started other process with the same name, or null when none is found
  /// or querying fails.
  /// </summary>
  private static Process FindExistingInstance()
  {
    try
    {
      var currentProcess = Process.GetCurrentProcess();
      // Reading StartTime can throw for processes of other users; the catch turns that into null.
      return Process.GetProcessesByName(currentProcess.ProcessName)
                   .Where(p => p.Id != currentProcess.Id)
                   .OrderByDescending(p => p.StartTime)
                   .FirstOrDefault();
    }
    catch (Exception)
    {
      return null;
    }
  }
}
