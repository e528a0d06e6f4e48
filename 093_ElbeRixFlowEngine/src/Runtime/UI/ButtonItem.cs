/*
 * Models a button in an interaction step: it carries only its text and the template it was built
 * from, takes nothing from a predecessor on merge and yields no treasures.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class ButtonItem : InteractionItem, ITypeConvertable
    {
        /// <summary>
        /// Passes false to the base as the hidden flag, so a button built from a template is never
        /// marked hidden.
        /// </summary>
        public ButtonItem(ButtonItemTemplate template, string text)
            : base(template, false)
        {
            Text = text;
        }

        public ButtonItemTemplate ButtonItemTemplate => (ButtonItemTemplate)Template;

        public string Text { get; }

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
            return System.Linq.AsyncEnumerable.Empty<Treasure>();
        }

        #region Serialization

        /// <summary>
        /// Rebuilds a button from its container; Text is get-only, so the constructors are the only
        /// place it is set.
        /// </summary>
        public ButtonItem(
            ButtonItemContainer container,
            PackingContext context)
            : base(container.Parent, context)
        {
            Text = container.Text;
        }

        #endregion
    }
}
