/*
 * Recording switch and target directory path, edited by the options component.
 */
namespace Elberix.Connector.Service.Core.Areas.Configuration.Logging
{
    public class SimletOptions
    {
        public bool SimletRecordingEnabled { get; set; }
        public string SimletRecordingPath { get; set; }
    }
}
