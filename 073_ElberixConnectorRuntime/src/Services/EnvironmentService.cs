/*
 * Holds a clock service and a GUID service, both supplied by the constructor; the clock can later
 * be replaced through its setter, while the GUID service is fixed.
 */
using System.Dynamic;
using System.Xml.XPath;

namespace Elberix.Connector.Runtime.Services
{
    public class EnvironmentService : IEnvironmentService
    {
        public IDateTimeService DateTimeService { get; set; }

        public IGuidService GuidService { get; }

        public EnvironmentService(IDateTimeService dateTimeService, IGuidService guidService)
        {
            DateTimeService = dateTimeService;
            GuidService = guidService;
        }
    }
}
