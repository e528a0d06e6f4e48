/*
 * Declares running PowerShell, either as an inline command or as a named script with parameters,
 * and running cmd commands. shouldThrowExceptions defaults to true.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Installer.Services
{
    public interface IScriptService
    {
        void ExecutePowerShellScript(string command, bool shouldThrowExceptions = true);
        void ExecutePowerShellScript(string scriptPath, string scriptName, Dictionary<string, object> scriptParameters = null, bool shouldThrowExceptions = true);
        void ExecuteCmdCommand(string command);
    }
}
