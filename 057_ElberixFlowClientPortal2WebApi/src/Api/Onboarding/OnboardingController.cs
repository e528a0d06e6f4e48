/*
 * Exposes the calling user's onboarding progress through the onboarding service. GET returns a
 * numeric state, PUT records a step as visited and DELETE resets the state, each keyed by the
 * UserName supplied by the base controller.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Services.Onboarding;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Onboarding
{
    [Route("api/onboarding")]
    public class OnboardingController : BaseController
    {
        private readonly IOnboardingService onboardingService;

        public OnboardingController(
            IHeaders headers,
            IOnboardingService onboardingService,
            IHeadersReader headersReader) : base(headers, headersReader)
        {
            this.onboardingService = onboardingService ?? throw new ArgumentNullException(nameof(onboardingService));
        }

        [HttpGet]
        public int Get()
        {
            return onboardingService.GetState(UserName);
        }

        [HttpPut]
        public void Put([FromBody] OnboardingStepDto onboardingStep)
        {
            // A step posted without a user name is recorded for the calling user. A supplied name
            // is passed through unchanged.
            if (string.IsNullOrEmpty(onboardingStep.Username))
            {
                onboardingStep.Username = UserName;
            }

            onboardingService.SetVisited(onboardingStep);
        }

        [HttpDelete]
        public void Delete()
        {
            // The reset applies only to the calling user's state and takes no body.
            onboardingService.ResetState(UserName);
        }
    }
}
