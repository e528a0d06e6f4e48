/*
 * Entity for a global variable, known by its Code string.
 */
namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class GlobalVariable : Entity<int>
    {

        #region Properties

        public virtual string Code { get; set; }

        #endregion

    }
}
