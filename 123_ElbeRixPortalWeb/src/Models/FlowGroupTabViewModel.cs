namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Class for transport portal tab info and flow role path for UI
    /// </summary>
    public class FlowGroupTabViewModel
    {
        /// <summary>
        /// Gets or sets the internal name.
        /// </summary>
        /// <value>The internal name.</value>
        public string InternalName { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets the role path.
        /// </summary>
        /// <value>The role path.</value>
        public string RolePath { get; set; }


        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; set; }
    }
}
