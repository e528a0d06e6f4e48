/// <summary>
/// Must run before any form is created, because the visual style and text rendering defaults cannot
/// be changed afterwards.
/// </summary>
internal static class ApplicationConfiguration
{
  /// <summary>
  ///  Initializes the application configuration settings.
  /// </summary>
  public static void Initialize()
  {
    // Enable visual styles at the application level
    Application.EnableVisualStyles();
    // Use the new text rendering engine for better accessibility support
    Application.SetCompatibleTextRenderingDefault(false);
    // Respect the DPI settings of the system
    Application.SetHighDpiMode(HighDpiMode.SystemAware);
  }
}
