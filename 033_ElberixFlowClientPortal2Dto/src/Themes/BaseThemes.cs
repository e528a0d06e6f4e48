/*
 * Names the two base themes, numbered 0 and 1 implicitly.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Themes {

    public enum BaseThemes {
        /// <summary>
        /// Value 0, so an unassigned BaseThemes defaults to Dark.
        /// </summary>
        Dark,
        Elberix
    }
}
