/*
 * An entity with an integer identity that holds only a connector type's name.
 */
namespace ElbeRix.Portal.DAL.Entities.Flow
{
    public class ConnectorTypes : Entity<int>
    { 
        public virtual string TypeName { get; set; }
    }
}
