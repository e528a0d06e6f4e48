using ElbeRix.Portal.DTO;

namespace ElbeRix.Portal.Services
{

    /// <summary>
    /// Test-only contract that returns a single EnterDto.
    /// </summary>
    public interface IEnterService
    {
        /// <summary>
        /// method for testing purposes
        /// </summary>
        /// <returns></returns>
        EnterDto Get();
    }
}
