/*
 * Contract for checking whether a Lov code exists.
 */
namespace ElbeRix.Portal.Services.Lov
{
    public interface ILovCodeValidateService
    {
        bool Exists(string code);
    }
}
