/*
 * Pairs a username with an integer onboarding step number.
 */
namespace Elberix.Flow.Client.Portal2.Dto
{
    public class OnboardingStepDto
    {
        public string Username { get; set; }
        public int OnboardingStep { get; set; }
    }
}
