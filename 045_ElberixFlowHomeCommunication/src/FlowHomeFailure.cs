/*
 * Describes a failed Flow Home call by its error text, as a BcObject whose Version both
 * constructors set to 1 through SetVersion.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.Flow.Home.Communication
{
    public class FlowHomeFailure : BcObject
    {
        public FlowHomeFailure()
        {
            SetVersion();
        }

        public FlowHomeFailure(string error)
        {
            SetVersion();
            Error = error;
        }

        void SetVersion()
        {
            Version = 1;
        }

        /// <summary>
        /// Stays null after the parameterless constructor until it is assigned.
        /// </summary>
        public string Error { get; set; }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            throw new NotImplementedException();
        }
    }
}
