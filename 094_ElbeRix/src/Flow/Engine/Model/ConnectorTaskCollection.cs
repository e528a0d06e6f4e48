/*
 * Keeps connector tasks keyed by their Identity and packs them as a dictionary. A collection
 * starts either empty or with one task, and Include merges another collection's entries into this
 * one. Unpacking goes through the static Unpack method, which calls a private constructor that
 * rebuilds the dictionary from its packed form.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class ConnectorTaskCollection : ICanBePacked
    {
        private Dictionary<string, ConnectorTask> connectorTasks;

        #region Constructors (2) 

        public ConnectorTaskCollection()
        {
            ConnectorTasks = new Dictionary<string, ConnectorTask>();
        }

        public ConnectorTaskCollection(ConnectorTask single)
            : this()
        {
            // The key is the task's Identity, so later lookups and merges use that same string.
            ConnectorTasks.Add(single.Identity, single);
        }

        #endregion Constructors 

        public void Include(ConnectorTaskCollection other)
        {
            foreach (var kvp in other.ConnectorTasks)
            {
                // Dictionary.Add throws ArgumentException on a key that is already present. A
                // shared identity therefore stops the merge partway, and the entries added before
                // it stay in place.
                ConnectorTasks.Add(kvp.Key, kvp.Value);
            }
        }

        public Dictionary<string, ConnectorTask> ConnectorTasks
        {
            get => connectorTasks;
            private set => connectorTasks = value;
        }
        #region ICanBePacked Members 

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedConnectorTaskCollection
            {
                ConnectorTasks = Packer.PackDictionary(ConnectorTasks.Keys, ConnectorTasks.Keys.Select<string, ICanBePacked>(k => ConnectorTasks[k]), packingContext)
            };
        }

        #endregion ICanBePacked Members 

        public static ConnectorTaskCollection Unpack(PackedConnectorTaskCollection packed, PackingContext packingContext)
        {
            return new ConnectorTaskCollection(packed, packingContext);
        }

        #region Private methods (1) 

        private ConnectorTaskCollection(PackedConnectorTaskCollection packed, PackingContext context)
        {
            ConnectorTasks = Unpacker.UnpackDictionary<ConnectorTask>(packed.ConnectorTasks, context);
        }

        #endregion Private methods 
    }
}
