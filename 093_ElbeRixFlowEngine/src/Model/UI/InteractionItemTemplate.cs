/*
 * Common base for the item templates shown in an interaction. It holds the identity, layout row
 * and hide condition, and requires subclasses to create the runtime item and list the variables
 * they read. Subclasses build their packed form by calling Pack here and attaching the result as
 * parent, and they restore it through the matching constructors.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI {
    public abstract class InteractionItemTemplate : IInteractionItemTemplate {
        /// <summary>
        /// Starts as TemplateString.Empty, so subclasses can call IsTruthy and
        /// GetNamesOfUsedVariables on it without a null check when no condition was given.
        /// </summary>
        public TemplateString ConditionToHideTemplate { get; set; } = TemplateString.Empty;

        /// <summary>
        /// Leaves LayoutRow at its default of zero.
        /// </summary>
        protected InteractionItemTemplate(Guid identity) {
            Identity = identity;
        }

        public string CodeName { get; private set; }

        public Guid Identity { get; private set; }
        public int LayoutRow { get; set; }

        public abstract Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat);
        
        /// <summary>
        /// Display-only by default; input item templates override this to false.
        /// </summary>
        public virtual bool IsReadOnly => true;

        public abstract IEnumerable<string> GetNamesOfUsedVariables();

        protected InteractionItemTemplate(Guid identity, int layoutRow) {
            Identity = identity;
            LayoutRow = layoutRow;
        }

        /// <summary>
        /// Identity, layout row and hide condition are stored as strings and parsed back on
        /// unpacking.
        /// </summary>
        protected PackedInteractionItemTemplate Pack(PackingContext context)
            => new PackedInteractionItemTemplate {
                Identity = Identity.ToString(),
                LayoutRow = LayoutRow.ToString(),
                ConditionToHide = ConditionToHideTemplate.ToString(),
            };

        /// <summary>
        /// An absent layout row becomes -1 and an absent hide condition stays empty; a missing or
        /// malformed identity makes Guid.Parse throw.
        /// </summary>
        protected InteractionItemTemplate(PackedInteractionItemTemplate packed) : this(Guid.Parse(packed.Identity)) {
            if(packed.LayoutRow != null)
                LayoutRow = Int32.Parse(packed.LayoutRow);
            else
                LayoutRow = -1;
            if(packed.ConditionToHide != null)
                ConditionToHideTemplate = TemplateString.Parse(packed.ConditionToHide);
        }

        /// <summary>
        /// Takes already-typed values from the container, so nothing is parsed, unlike the packed
        /// constructor.
        /// </summary>
        protected InteractionItemTemplate(InteractionItemTemplateContainer container, PackingContext context) : this(container.Identity) {
            LayoutRow = container.LayoutRow;
            ConditionToHideTemplate = container.ConditionToHideTemplate;
        }
    }
}
