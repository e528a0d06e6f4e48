/*
 * Maps a SharedScope to a DBScope row and back. The owning provider's id is taken as a parameter
 * when writing and dropped when reading.
 */
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.ExternalProvider;

[Table("DBScope")]
public class ScopeRecord
{
    [PrimaryKey] [AutoIncrement] public int Id { get; set; }
    /// <summary>
    /// Indexed because scopes are queried and deleted by their provider id.
    /// </summary>
    [Indexed] public int ExternalProviderId { get; set; }
    public string Name { get; set; }

    public static ScopeRecord FromDomain(SharedScope prop, int externalProviderId)
    {
        return new ScopeRecord() { Id = prop.Id, Name = prop.Name, ExternalProviderId = externalProviderId };
    }

    public SharedScope ToDomain()
    {
        return new SharedScope(Name, Id);
    }
}
