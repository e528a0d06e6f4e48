using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI {

    /// <summary>
    /// A list of instances of <see cref="FileReferenceRow"/> implementing <see cref="ICanBePacked"/> and <see cref="ITypeConvertable"/>
    /// to allow for cross-process communiction.
    /// </summary>
    public class FileReferenceRowGroup : ICanBePacked, ITypeConvertable {
        public List<FileReferenceRow> FileReferenceRows { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="rows"></param>
        public FileReferenceRowGroup(List<FileReferenceRow> rows) {
            FileReferenceRows = rows;
        }

        /// <summary>
        /// Statically creates an instance from the specified parameters.
        /// </summary>
        /// <param name="trinket"></param>
        /// <param name="groupFieldId"></param>
        /// <returns></returns>
        public static async Task<FileReferenceRowGroup> CreateGroups(Trinket trinket, string groupFieldId) {
            Dictionary<string, List<FileReference>> retvalDict = new Dictionary<string, List<FileReference>>();

            var table = await trinket.ConvertToTableTrinketAsync();
            using ITableTrinketReader reader = await table.GetReader();
            var rows = await reader.ToRecordTrinkets(table.FieldNames).ToListAsync();

            foreach (var row in rows) {
                // First throws InvalidOperationException if the row has no field with key
                // groupFieldId; a null field value yields a null group.
                string group = row.ToTrinketDictionary().First(itm => itm.Key == groupFieldId).Value?.ToString();
                // Folds a null or empty group value into the empty-string key, so such rows share
                // one group.
                if (string.IsNullOrEmpty(group)) {
                    group = "";
                }
                // Groups are keyed by exact string comparison, so "A" and "a" form separate rows.
                if (retvalDict.ContainsKey(group)) {
                    List<FileReference> l = retvalDict[group];
                    l.Add(await FileReference.FromTrinket(row));
                } else {
                    // Each FileReference is awaited one at a time, in table order, so rows keep
                    // their source order within a group.
                    retvalDict.Add(group, new List<FileReference>() { await FileReference.FromTrinket(row) });
                }
                
            }

            // Row order follows Dictionary enumeration; with only additions this is usually
            // first-seen order, but the Dictionary type does not promise it.
            return new FileReferenceRowGroup(ToFileReferenceRows(retvalDict));
        }

        private static List<FileReferenceRow> ToFileReferenceRows(Dictionary<string, List<FileReference>> dictionary) {
            List<FileReferenceRow> retval = new List<FileReferenceRow>();

            foreach (var item in dictionary) {
                retval.Add(new FileReferenceRow(item.Key, item.Value));
            }

            return retval;
        }

        #region ICanBePacked Stuff
        /// <summary>
        /// ICanBePacked implementation.
        /// </summary>
        /// <param name="packingContext"></param>
        /// <returns></returns>
        public PackingContainer Pack(PackingContext packingContext) {
            return new PackedFileReferenceRowGroup() {
                FileReferenceRows = Packer.PackMany(FileReferenceRows, packingContext)
            };
        }
        #endregion

        #region ITypeConvertable Stuff
        /// <summary>
        /// ITypeConvertable implementation.
        /// </summary>
        /// <param name="container"></param>
        /// <param name="context"></param>
        public FileReferenceRowGroup(FileReferenceRowGroupContainer container, PackingContext context) {
            // ToList copies the container's rows, so later changes to container.Rows do not reach
            // this instance.
            FileReferenceRows = container.Rows.ToList();
        }
        #endregion
    }
}
