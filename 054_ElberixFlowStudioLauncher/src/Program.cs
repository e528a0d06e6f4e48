/*
 * Runs a LauncherContext, created with null, as the single-threaded WinForms message loop.
 */
using System.Windows.Forms;

namespace Elberix.Flow.Studio.Launcher;

internal static class Program
{
    [STAThread]
    private static void Main() => Application.Run(new LauncherContext(null));
}
