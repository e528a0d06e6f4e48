namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
    /// <summary>
    /// Stores a named colour theme: primary, secondary, text and background values are all plain
    /// strings. IsBase flags the theme as a base theme.
    /// </summary>
    public class Theme : Entity<int>
    {
        public virtual string Name { get; set; }
        public virtual string PrimaryColor { get; set; }
        public virtual string SecondaryColor { get; set; }
        public virtual string Text { get; set; }
        public virtual string PrimaryText { get; set; }
        public virtual string SecondaryText { get; set; }
        public virtual string Background { get; set; }
        public virtual string DashboardBackground { get; set; }
        public virtual bool IsBase { get; set; }
    }
}
