namespace ElbeRix.Flow.Client.Presenter.Login;

/// <summary>
/// Extension methods for <see cref="RunMode"/>.
/// </summary>
public static class RunModeExtensions
{
  /// <summary>
  /// Determines whether this instance can be paused.
  /// </summary>
  public static bool CanBePaused(this RunMode runMode) => (runMode & RunMode.ExecuteOnly) != RunMode.ExecuteOnly;


  /// <summary>
  /// Determines whether the run mode has the diagnostic flag.
  /// </summary>
  /// <param name="runMode">The run mode.</param>
  /// <returns>
  ///   <c>true</c> if the specified run mode has the diagnostic flag; otherwise, <c>false</c>.
  /// </returns>
  public static bool IsDiagnostic(this RunMode runMode) => (runMode & RunMode.Diagnostic) == RunMode.Diagnostic;

  /// <summary>
  /// Removes the diagnostic and execute only flags.
  /// </summary>
  /// <param name="runMode">The run mode.</param>
  public static RunMode RemoveDiagnosticAndExecuteOnly(this RunMode runMode)
  {
    // Clears only these two flags and keeps every other flag; for example Portal | Diagnostic |
    // ExecuteOnly becomes Portal.
    return runMode & ~RunMode.Diagnostic & ~RunMode.ExecuteOnly;
  }

  /// <summary>
  /// Determines whether the run mode has the portal flag.
  /// </summary>
  /// <param name="runMode">The run mode.</param>
  public static bool ShowPortalExpand(this RunMode runMode)
  {
    // True when the Portal flag is set, whatever other flags are combined with it.
    return (runMode & RunMode.Portal) == RunMode.Portal;
  }
}
