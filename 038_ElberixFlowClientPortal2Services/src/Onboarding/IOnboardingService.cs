/*
 * Declares per-user onboarding state as an int, marking steps as visited, and resetting a user's
 * state.
 */
using Elberix.Flow.Client.Portal2.Dto;

namespace Elberix.Flow.Client.Portal2.Services.Onboarding
{
    public interface IOnboardingService
    {
        int GetState(string username);
        void SetVisited(OnboardingStepDto request);
        void ResetState(string username);
    }
}
