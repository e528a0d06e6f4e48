namespace ElbeRix.Flow.Client.Presenter.Values
{
  /// <summary>
  /// Shared colour constants. The button default is RGB 0, 50, 76.
  /// </summary>
  public static class StandardColorCodes
  {
    // NOTE: place any frequently used colors here so they can eventually be customized by the server

    public static readonly ColorCode ButtonDefaultColorCode = new ColorCode(0, 50, 76);
  }
}
