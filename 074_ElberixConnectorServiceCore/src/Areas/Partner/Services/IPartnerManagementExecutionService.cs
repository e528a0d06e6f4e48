namespace Elberix.Connector.Service.Core.Areas.Partner.Services;

/// <summary>The worker manager that registers and maintains the partners.</summary>
public interface IPartnerManagementExecutionService : Runtime.Services.IWorkerManager
{
}
