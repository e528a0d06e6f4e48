/*
 * Turns a ControlWidth into layout numbers: ToColSpan casts it to its underlying integer, and
 * ToMaximumPerRow gives 2, 3 or 4 for Half, OneThird or OneFourth and 1 otherwise.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls {
  public static class ControlWidthExtensions {
    public static int ToColSpan(this ControlWidth controlWidth) {
      return (int) controlWidth;
    }

    public static int ToMaximumPerRow(this ControlWidth controlWidth) {
      switch (controlWidth) {
        case ControlWidth.Half:
          return 2;
        case ControlWidth.OneThird:
          return 3;
        case ControlWidth.OneFourth:
          return 4;
        case ControlWidth.Whole:
          return 1;
        default:
          return 1;
      }
    }
  }
}
