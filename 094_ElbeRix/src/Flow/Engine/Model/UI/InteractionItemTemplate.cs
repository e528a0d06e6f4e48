/*
 * Base for interaction item templates, each with an identity Guid, a layout row and a code name.
 * Subclasses supply Create to build the runtime InteractionItem for the given trinkets, language
 * and habitat. Items count as read-only unless a subclass overrides IsReadOnly.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Parsing;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Model.UI.Packed;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public abstract class InteractionItemTemplate
    {
        internal abstract InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat);

        protected InteractionItemTemplate(Guid identity)
        {
            Identity = identity;
        }

        public string CodeName { get; set; }
        public int LayoutRow { get; set; }
        public Guid Identity { get; private set; }

        public virtual bool IsReadOnly
        {
            get { return true; }
        }

        public IEnumerable<string> GetNamesOfUsedVariables()
        {
            yield break;
        }

        protected PackedInteractionItemTemplate Pack(PackingContext context)
        {
            // Both values are written as strings: the identity through Guid.ToString and the row
            // as its decimal text, so row 3 becomes "3".
            return new PackedInteractionItemTemplate
            {
                Identity = Identity.ToString(),
                LayoutRow = LayoutRow.ToString()
            };
        }

        protected InteractionItemTemplate(PackedInteractionItemTemplate packed)
            : this(ParseAssistant.ParseGuid(packed.Identity))
        {
            // A record without LayoutRow unpacks to -1. Otherwise the text goes through
            // Int32.Parse, so "3" gives 3 and non-numeric text throws.
            if (packed.LayoutRow != null)
                LayoutRow = Int32.Parse(packed.LayoutRow);
            else
                LayoutRow = -1;
        }
    }
}
