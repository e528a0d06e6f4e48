/*
 * Converts an engine user step exit into its web view model by copying its text, index, default
 * flag and always-enabled flag.
 */
using System;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers
{
    public class UserStepExitMapper : IMapper<UserStepExit, WebUserStepExit>
    {
        public bool ShouldMapFrom(UserStepExit from)
        {
            throw new NotImplementedException();
        }

        public bool ShouldMapTo(WebUserStepExit to)
        {
            throw new NotImplementedException();
        }

        public WebUserStepExit MapFrom(UserStepExit from)
        {
            // The engine's Index is carried over as ExitIndex; all four values are copied as they
            // are.
            return new WebUserStepExit
            {
                Text = from.Text,
                ExitIndex = from.Index,
                IsDefault = from.IsDefault,
                IsAlwaysEnabled = from.IsAlwaysEnabled
            };
        }

        public void MapTo(WebUserStepExit from, UserStepExit to)
        {
            throw new NotImplementedException();
        }
    }
}
