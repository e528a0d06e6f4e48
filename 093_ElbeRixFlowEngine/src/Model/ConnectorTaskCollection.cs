/*
 * Keeps connector tasks in a dictionary keyed by each task's Identity. Tasks can be added one at a
 * time or merged in from another collection. The whole set converts to and from a packed
 * dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class ConnectorTaskCollection : ICanBePacked, ITypeConvertable
    {
        #region Construction
        public ConnectorTaskCollection()
        {
            ConnectorTasks = new Dictionary<string, ConnectorTask>();
        }
        /// <summary>
        /// Stores the given dictionary itself rather than a copy, so changes made through either
        /// reference are shared.
        /// </summary>
        public ConnectorTaskCollection(Dictionary<string, ConnectorTask> many)
        {
            ConnectorTasks = many;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a key that is already present, and entries
        /// added before that key stay in this collection.
        /// </summary>
        public void Include(ConnectorTaskCollection other)
        {
            foreach (var kvp in other.ConnectorTasks)
            {
                ConnectorTasks.Add(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Returns this collection so that Add calls can be chained; a repeated Identity throws, as
        /// in Include.
        /// </summary>
        public ConnectorTaskCollection Add(ConnectorTask task)
        {
            ConnectorTasks.Add(task.Identity, task);
            return this;
        }
        #endregion
        
        #region Class members
        public Dictionary<string, ConnectorTask> ConnectorTasks { get; private set; }
        #endregion

        #region Packing
        /// <summary>
        /// Values are selected by walking the same key sequence, so each packed value lines up with
        /// its key.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext) => new PackedConnectorTaskCollection
        {
            ConnectorTasks = Packer.PackDictionary(
                ConnectorTasks.Keys,
                ConnectorTasks.Keys.Select<string, ICanBePacked>(k => ConnectorTasks[k]),
                packingContext
            )
        };

        public static ConnectorTaskCollection Unpack(PackedConnectorTaskCollection packed, PackingContext packingContext) =>
            new ConnectorTaskCollection(packed, packingContext);
        
        private ConnectorTaskCollection(PackedConnectorTaskCollection packed, PackingContext context)
        {
            ConnectorTasks = Unpacker.UnpackDictionary<ConnectorTask>(packed.ConnectorTasks, context);
        }
        #endregion
    }
}
