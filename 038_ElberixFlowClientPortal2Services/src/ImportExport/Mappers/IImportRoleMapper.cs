/*
 * Declares an asynchronous Init for a sitting key and a check of whether a role name is known.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;

public interface IImportRoleMapper
{
    Task Init(Guid sittingKey);

    bool HasRole(string role);
}
