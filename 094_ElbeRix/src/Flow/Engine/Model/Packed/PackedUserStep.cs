/*
 * Holds a user step's souvenir template, its interaction items and, unlike the single-connection
 * steps, a whole Connections list, typed directly by PackedWorkflowStep.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedUserStep : PackingContainer<PackedWorkflowStep>
    {
        /// <summary>
        /// SouvenirTemplate is a bare PackingContainer. PackedUserStepSouvenirTemplate has the text
        /// and blurbs shape, but this property does not require it.
        /// </summary>
        public PackingContainer SouvenirTemplate
        {
            get
            {
                return this.souvenirTemplate;
            }
            set
            {
                this.souvenirTemplate = value;
            }
        }
        public PackedList Connections
        {
            get
            {
                return this.connections;
            }
            set
            {
                this.connections = value;
            }
        }
        public PackedList InteractionItems
        {
            get
            {
                return this.interactionItems;
            }
            set
            {
                this.interactionItems = value;
            }
        }
        private PackingContainer souvenirTemplate;
        private PackedList connections;
        private PackedList interactionItems;
    }
}
