namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Carries the layout order of an element
    /// </summary>
    public class OrderDto
    {
        /// <summary>
        /// Element identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Layout order identifier
        /// </summary>
        public int OrderId { get; set; }
    }
}
