/*
 * Collects named entity storages and, on RegisterStorageTypes, publishes each one into a mutable
 * scope as three variables: the entity type under its entity name, an extern storage type, and the
 * storage instance under the name given to AddStorage. The storage type offers save, keyed delete,
 * get and contains functions whose names end in the key field passed through ToUpperInitial, plus
 * a rows table member.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Entities
{
    public class EntityStorageGlue
    {
        private const string STORAGE_TYPE_NAME = "storage";
        private readonly Dictionary<string, EntityStorage> _entityStorages =  new Dictionary<string, EntityStorage>();

        public void AddStorage(string name, EntityStorage storage)
        {
            // Dictionary.Add throws ArgumentException if a storage with this name was already
            // added.
            _entityStorages.Add(name, storage);
        }

        public void RegisterStorageTypes(IMutableScope mutableScope)
        {
            foreach (var x in _entityStorages)
            {
                RegisterStorageType(x.Key, x.Value, mutableScope);
            }
        }

        private void RegisterStorageType(string name, EntityStorage storage, IMutableScope mutableScope)
        {
            var entityTypeName = storage.EntityDescription.Name;

            mutableScope.AddVariable(entityTypeName, new TypeValue(entityTypeName, storage.EntityDescription.Contents));

            // For an entity named Order, this yields the type name $storage_of_Order.
            var typeName = "$storage_of_" + entityTypeName;
            var typeDefinition = new ExternTypeDefinition<EntityStorage>(typeName);
            var upperKeyField = storage.EntityDescription.KeyField.ToUpperInitial();
            typeDefinition
                .AddVoidFunction("save", "(item: " + entityTypeName + ") => $void", (s, args) => s.Save(args["item"].AsTrinket().Trinket.AsRecord()))
                .AddVoidFunction("deleteBy" + upperKeyField, "(key) => $void", (s, args) => s.DeleteByKey(args["key"].AsTrinket().Trinket.AsSimple()))
                .AddFunction("getBy" + upperKeyField, "(key) => $record(" + entityTypeName + ")", (s, args) => s.GetByKey(args["key"].AsTrinket().Trinket.AsSimple()).ToIValue())
                .AddFunction("contains" + upperKeyField, "(key) => $simple", (s, args) => BooleanTrinket.Get(s.ContainsKey(args["key"].AsTrinket().Trinket.AsSimple())).ToIValue())
                .AddTableMember("rows", entityTypeName, s => s.ToTable().ToIValue(), new TypeCollection(mutableScope));

            mutableScope.AddVariable(typeName, new TypeValue(typeName, typeDefinition));
            // Outside runtime the instance is null, so member access on this variable returns
            // design-time descriptions and never calls the storage.
            mutableScope.AddVariable(name, new ExternInstanceValue<EntityStorage>(mutableScope.IsRuntime ? storage : null, typeDefinition));
        }
    }
}
