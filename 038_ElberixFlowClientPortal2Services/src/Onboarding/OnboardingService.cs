/*
 * Keeps one onboarding record per username holding the highest step that user has reached.
 * SetVisited only ever moves that step forward or creates the record. ResetState removes the
 * record, and GetState reads it. Changes go through the unit of work's repository, and no save is
 * called here.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Onboarding
{
    public class OnboardingService : IOnboardingService
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public OnboardingService(IPortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }
        public void SetVisited(OnboardingStepDto request)
        {
            var state = portalUnitOfWork.UserOnboardingStepRepository.Get().FirstOrDefault(s => s.Username == request.Username);
            if (state != null)
            {
                // Progress never moves backward. For example, with a stored step of 3, a request
                // for 2 or 3 changes nothing, while a request for 5 stores 5.
                if (request.OnboardingStep <= state.LastStep)
                {
                    return;
                }
                state.LastStep = request.OnboardingStep;
                portalUnitOfWork.UserOnboardingStepRepository.Update(state);
                return;
            }
            // The first visit creates the record with whatever step was requested, even if it is
            // not the first step.
            portalUnitOfWork.UserOnboardingStepRepository.Add(new UserOnboardingStep
            { Username = request.Username, LastStep = request.OnboardingStep });
        }

        public void ResetState(string username)
        {
            // Resetting a user who has no record does nothing.
            var state = portalUnitOfWork.UserOnboardingStepRepository.Get().FirstOrDefault(s => s.Username == username);
            if (state != null)
            {
                portalUnitOfWork.UserOnboardingStepRepository.Delete(state);
            }
        }

        public int GetState(string username)
        {
            var state = portalUnitOfWork.UserOnboardingStepRepository.Get().FirstOrDefault(s => s.Username == username);
            // A missing record gives -1, which lets a caller tell "never started" apart from step
            // 0.
            return state?.LastStep ?? -1;
        }
    }
}
