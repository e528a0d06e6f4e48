/*
 * Top of the parent chain: it holds a template Guid and a hidden flag. Item containers reach it
 * directly or through an input container.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System;

    public class InteractionItemContainer
    {
        public InteractionItemContainer(Guid templateId, bool hidden)
        {
            this.TemplateId = templateId;
            this.Hidden = hidden;
        }

        public Guid TemplateId { get; private set; }

        public bool Hidden { get; private set; }
    }
}
