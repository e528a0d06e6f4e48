/*
 * Represents a display-only image reference that holds a URI, yields no output or treasures, and
 * keeps nothing from a predecessor on merge. It is created directly, or rebuilt from a packed
 * record or a type-converter container. In the rebuilt cases, the parent data restores the
 * template and base state before the URI is copied.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class ImageViewerItem : InteractionItem, ICanBePacked, ITypeConvertable
    {
        public string URI { get; private set; }

        public ImageViewerItem(string uri, ImageViewerItemTemplate template, bool hidden)
            : base(template, hidden)
        {
            URI = uri;
        }

        /// <summary>
        /// The URI is set only in constructors, so there is nothing to merge.
        /// </summary>
        public override Task MergeFrom(InteractionItem predecessor)
        {
            return Task.CompletedTask;
        }

        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            return AsyncEnumerable.Empty<Treasure>();
        }

        /// <summary>
        /// The base record is nested as parent, so unpacking restores the template before the URI
        /// is read from the outer record.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedImageViewerItem()
            {
                URI = URI,
            }.WithParent(base.Pack(packingContext));
        }

        public ImageViewerItem(PackedImageViewerItem packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            URI = packed.URI;
        }

        internal ImageViewerItem(ImageViewerItemContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            URI = container.Uri;
        }
    }
}
