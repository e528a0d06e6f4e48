/*
 * Generic contract for entities placed under a parent id, with optional ordering on add, lookups
 * by Guid codes or internal names, and write-only switches for skipping the commit and the
 * translations.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.Services
{
    public interface IHierarchicalEntityService<T>
    {
        int Add(int parentId, T dto, int? order = null);
        void Update(int id, T dto);
        void Delete(int id);
        IList<T> Get();

        IList<T> GetByCodes(List<Guid> codes);

        IEnumerable<T> GetAllByParentIdAndInternalNames(int parentId, IList<string> internalNames);

        T Get(int id);

        bool Exists(int? id, string internalName = null);
        bool SkipCommit { set; }

        bool SkipTranslations { set; }
    }
}
