/*
 * Enables visual styles and runs a HostForm, built from the command-line arguments, as the
 * application's main window.
 */
using System;
using System.Windows.Forms;

namespace Elberix.Connector.UI.TaskConfiguration
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] startupArgs)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var hostForm = new HostForm(startupArgs);
            Application.Run(hostForm);
        }
    }
}
