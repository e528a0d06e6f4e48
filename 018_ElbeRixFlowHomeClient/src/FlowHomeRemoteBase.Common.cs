using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.Flow.Home.Communication;
using ElbeRix.Flow.Home.Communication.DC;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Home.Client
{
  /// <summary>
  /// Remote calls in the older contract (Elberix.Flow.Home.Communication), used by the common calls
  /// </summary>
  public abstract partial class FlowHomeRemoteBase
  {
    /// <summary>
    /// Version of the calling component, fixed for the lifetime of this instance.
    /// </summary>
    protected NcAssemblyVersion ClientComponentVersion { get; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="flowHomeAddress"></param>
    /// <param name="clientComponentVersion"></param>
    /// <param name="logger"></param>
    protected FlowHomeRemoteBase(string flowHomeAddress, NcAssemblyVersion clientComponentVersion, ILogger logger) : this(flowHomeAddress, logger)
    {
      ClientComponentVersion = clientComponentVersion;
    }

    /// <summary>
    /// Protected POST method for a request of the older contract
    /// </summary>
    /// <typeparam name="TResponseType"></typeparam>
    /// <param name="apiMethod"></param>
    /// <param name="requestObject"></param>
    /// <returns></returns>
    protected FlowHomeResponse<TResponseType> Post<TResponseType>(string apiMethod, FlowHomeRequest requestObject)
      where TResponseType : ZalsaZoSerializable, new()
    {
      // Same announcement as the newer overload, with the older contract's failure type.
      requestObject.ResponseMapping = ResponseMappingCalculator.CalculateResponseMapping(new List<ZalsaZoSerializable>()
      {
        new TResponseType(),
        new FlowHomeFailure()
      });

      return PostImplementation<FlowHomeResponse<TResponseType>>(apiMethod, requestObject);
    }
  }
}
