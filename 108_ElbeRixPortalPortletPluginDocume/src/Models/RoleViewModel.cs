using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Models
{
    /// <summary>
    /// Role View model is model like JSON that return with parameter list of Role and assigned Sprite number for js am image.
    /// </summary>
    public class RoleViewModel
    {
        /// <summary>
        ///  Unique identifier for role.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Name of the Role.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Boolean for the selected role
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// list of RoleViewModel, it is another object of same class.
        /// </summary>
        public IList<RoleViewModel> Nodes { get; set; }

        /// <summary>
        ///  set the Image of role with predifine value.
        ///  it was a javascript variable.
        /// </summary>
        public string SpriteCssClass { get; set; }

        /// <summary>
        /// set the Folder icon for Role
        /// </summary>
        public RoleViewModel()
        {
            // This default applies to every role, including nested Nodes. Deserialized JSON
            // overrides it when the response sets the field. RoleStackService.Get overwrites only
            // the top-level list with "rootFolder".
            this.SpriteCssClass = "folder";
        }
    }
}
