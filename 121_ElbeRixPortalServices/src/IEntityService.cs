/*
 * Generic CRUD contract keyed by int ids, where Add returns an int.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.Services
{
    public interface IEntityService<T>
    {
        int Add(T pluginBaseDto);
        void Update(int id, T dto);
        void Delete(int id);
        IList<T> Get();
    }
}
