/*
 * Integration type that holds an input path and an output path.
 */
namespace Elberix.Connector.Service.Core.Areas.Partner.Model
{
    public class FilePoll : PartnerIntegration
    {
        public string InputPath { get; set; }

        public string OutputPath { get; set; }
    }
}
