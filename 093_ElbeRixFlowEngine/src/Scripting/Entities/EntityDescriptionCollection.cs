/*
 * Keeps an ordered list of entity descriptions and exposes it as a type space in which each
 * entity's name is a type that resolves to its contents. The type space wraps the live collection
 * rather than a snapshot, so descriptions added after ToTypeSpace are still visible.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting.Entities
{
    internal class EntityDescriptionCollection : IEnumerable<EntityDescription>
    {
        private readonly List<EntityDescription> _entityDescriptions = new List<EntityDescription>();

        /// <summary>
        /// There is no duplicate check: with two entries of the same name, ContainsType is true and
        /// ResolveType returns the first one added.
        /// </summary>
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

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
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
            get { return from e in _collection select e.Name; }
        }

        public bool ContainsType(string name)
        {
            return _collection.Any(e => e.Name == name);
        }

        public IComplexContents ResolveType(string name)
        {
            // First throws InvalidOperationException when no entity has this name.
            return _collection.First(e => e.Name == name).Contents;
        }
    }
}
