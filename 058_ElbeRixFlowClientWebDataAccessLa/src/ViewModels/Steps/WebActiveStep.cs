/*
 * Empty abstract base shared by active step types such as WebUserStep and WebOnHoldStep.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Steps
{
    public abstract class WebActiveStep
    {
    }
}
