/*
 * Keeps entity descriptions in insertion order and exposes them as a type space, where each
 * entity's name is a type name that resolves to its member contents. The type space holds the
 * collection itself rather than a copy, so descriptions added after ToTypeSpace is called still
 * show up in its lookups.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting.Entities
{
    internal class EntityDescriptionCollection : IEnumerable<EntityDescription>
    {
        private readonly List<EntityDescription> _entityDescriptions = new List<EntityDescription>();

        public void Add(EntityDescription entityDescription)
        {
            _entityDescriptions.Add(entityDescription);
        }

        public ITypeSpace ToTypeSpace()
        {
            return new EntityDescriptionCollectionTypeSpace(this);
        }

        public IEnumerator<EntityDescription> GetEnumerator()
        {
            return _entityDescriptions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _entityDescriptions.GetEnumerator();
        }
    }

    internal class EntityDescriptionCollectionTypeSpace : ITypeSpace
    {
        private readonly EntityDescriptionCollection _collection;

        public EntityDescriptionCollectionTypeSpace(EntityDescriptionCollection entityDescriptions)
        {
            _collection = entityDescriptions;
        }

        public IEnumerable<string> AllTypeNames
        {
            get
            {
                return _collection.Select(e => e.Name);
            }
        }

        public bool ContainsType(string name)
        {
            return _collection.Any(e => e.Name == name);
        }

        public IComplexContents ResolveType(string name)
        {
            // First throws if no description has this name, so callers should check ContainsType
            // beforehand; Add accepts duplicate names, and with duplicates the earliest added
            // wins.
            return _collection.First(e => e.Name == name).Contents;
        }
    }
}
