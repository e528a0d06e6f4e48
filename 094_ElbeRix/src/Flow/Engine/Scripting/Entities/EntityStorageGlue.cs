/*
 * Collects entity storages under script variable names and publishes each one into a mutable
 * scope. For every storage it adds three variables: the entity's record type, an extern type whose
 * functions and rows member forward to the storage, and the named instance. At design time that
 * instance holds null, so scripts see only its shape.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Entities
{
    public class EntityStorageGlue
    {
        private readonly Dictionary<string, EntityStorage> _entityStorages = new Dictionary<string, EntityStorage>();

        private const string STORAGE_TYPE_NAME = "storage";

        public void AddStorage(string name, EntityStorage storage)
        {
            // Dictionary.Add throws on a duplicate name, so each script variable name can be given
            // to one storage only.
            _entityStorages.Add(name, storage);
        }

        public void RegisterStorageTypes(IMutableScope mutableScope)
        {
            foreach (var s in _entityStorages)
            {
                RegisterStorageType(s.Key, s.Value, mutableScope);
            }
        }

        private void RegisterStorageType(string name, EntityStorage storage, IMutableScope mutableScope)
        {
            var storageName = storage.EntityDescription.Name;

            mutableScope.AddVariable(storageName, new TypeValue(storageName, storage.EntityDescription.Contents));

            // For an entity named order this gives the type name $storage_of_order.
            var typeName = string.Format("${0}_of_{1}", STORAGE_TYPE_NAME, storage.EntityDescription.Name);
            var typeDefinition = new ExternTypeDefinition<EntityStorage>(typeName);

            // The key field name, passed through ToUpperInitial, is appended to getBy, deleteBy
            // and contains to form the three key-based function names.
            var nameOfKeyFieldToUpper = storage.EntityDescription.KeyField.ToUpperInitial();

            typeDefinition.AddVoidFunction("save", string.Format("(item: {0}) => $void", storageName), (s, args) => s.Save(args["item"].AsTrinket().Trinket.AsRecord()));
            typeDefinition.AddVoidFunction($"deleteBy{nameOfKeyFieldToUpper}", "(key) => $void", (s, args) => s.DeleteByKey(args["key"].AsTrinket().Trinket.AsSimple()));
            typeDefinition.AddFunction($"getBy{nameOfKeyFieldToUpper}", string.Format("(key) => $record({0})", storageName), (s, args) => s.GetByKey(args["key"].AsTrinket().Trinket.AsSimple()).ToIValue());
            typeDefinition.AddFunction($"contains{nameOfKeyFieldToUpper}", "(key) => $simple", (s, args) => BooleanTrinket.Get(s.ContainsKey(args["key"].AsTrinket().Trinket.AsSimple())).ToIValue());

            typeDefinition.AddTableMember("rows", storageName, s => s.ToTable().ToIValue(), new TypeCollection(mutableScope));

            mutableScope.AddVariable(typeName, new TypeValue(typeName, typeDefinition));
            mutableScope.AddVariable(name, new ExternInstanceValue<EntityStorage>(mutableScope.IsRuntime ? storage : null, typeDefinition));
        }
    }
}
