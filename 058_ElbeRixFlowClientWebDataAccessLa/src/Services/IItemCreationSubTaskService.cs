using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    /// <summary>
    /// Removes a created item by its position in the sub task.
    /// </summary>
    public interface IItemCreationSubTaskService
    {
        void RemoveItem(IWebSession webSession, string jobIdentity, string subTaskIdentity, int itemIndex);
    }
}
