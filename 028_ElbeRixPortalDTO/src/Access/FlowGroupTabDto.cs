/*
 * Carries a tab's id, internal name and display title, plus whether it is selected.
 */
namespace ElbeRix.Portal.DTO.Access
{
    public class FlowGroupTabDto
    {
        public int Id { get; set; }
        public string InternalName { get; set; }
        public string Title { get; set; }
        public bool IsSelected { get; set; } 
    }
}
