/*
 * Sends requests to a remote service by HTTP POST and reads back typed responses. Each
 * public-facing call first fills the request's ResponseMapping through the shared
 * ResponseMappingCalculator. The list it passes holds sample response objects: every overload adds
 * a FlowHomeFailure, and typed calls also add an instance of the expected response type.
 * PostImplementation then serializes the request with BcSerializer into the request body and
 * deserializes the reply. GetOfflineFlowHomeRequestJson builds the same mapping but returns the
 * serialized request instead of sending it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication;
using System.Net;
using Elberix.FlowHome.Flow.Contract.Communication.Dto;

namespace ElbeRix.Flow.Home.Client
{
  /// <summary>
  /// Base class for remote calls
  /// </summary>
  public abstract partial class FlowHomeRemoteBase
  {
    /// <summary>
    /// Base address that each call joins to its method name with a "/" to form the target URL.
    /// </summary>
    private string FlowHomeAddress { get; }

    /// <summary>
    /// Created once per instance from the constructor's logger and reused by every call that builds
    /// a mapping.
    /// </summary>
    private ResponseMappingCalculator ResponseMappingCalculator { get; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="flowHomeAddress"></param>
    /// <param name="logger"></param>
    protected FlowHomeRemoteBase(string flowHomeAddress, ILogger logger)
    {
      FlowHomeAddress = flowHomeAddress;
      this.ResponseMappingCalculator = new ResponseMappingCalculator(logger);
    }

    /// <summary>
    /// Protected POST method
    /// </summary>
    /// <typeparam name="TResponseType"></typeparam>
    /// <param name="apiMethod"></param>
    /// <param name="requestObject"></param>
    /// <param name="internalResponseObjects"></param>
    /// <returns></returns>
    protected FlowHomeResponse<TResponseType> Post<TResponseType>(string apiMethod, FlowHomeRequest requestObject, List<ZalsaZoSerializable> internalResponseObjects)
      where TResponseType : ZalsaZoSerializable, new()
    {
      // The caller's list is changed in place: the two entries below are appended to it. Passing
      // the same list again adds them a second time, but the mapping is keyed by type name, so
      // duplicates only overwrite.
      if (internalResponseObjects == null)
        internalResponseObjects = new List<ZalsaZoSerializable>();
      internalResponseObjects.Add(new TResponseType());
      internalResponseObjects.Add(new FlowHomeFailure());
      // Mapping is set on the request before sending, so it travels inside the serialized body.
      requestObject.ResponseMapping = ResponseMappingCalculator.CalculateResponseMapping(internalResponseObjects);

      return PostImplementation<FlowHomeResponse<TResponseType>>(apiMethod, requestObject);
    }


    /// <summary>
    /// Protected POST method
    /// </summary>
    /// <typeparam name="TResponseType"></typeparam>
    /// <param name="apiMethod"></param>
    /// <param name="requestObject"></param>
    /// <returns></returns>
    protected FlowHomeResponse<TResponseType> Post<TResponseType>(string apiMethod, FlowHomeRequest requestObject)
      where TResponseType : ZalsaZoSerializable, new()
    {
      // Without extra objects the mapping covers only the response type, FlowHomeFailure and the
      // types reachable from their properties.
      requestObject.ResponseMapping = ResponseMappingCalculator.CalculateResponseMapping(new List<ZalsaZoSerializable>()
      {
        new TResponseType(),
        new FlowHomeFailure()
      });

      return PostImplementation<FlowHomeResponse<TResponseType>>(apiMethod, requestObject);
    }

    /// <summary>
    /// Protected POST method
    /// </summary>
    /// <param name="apiMethod"></param>
    /// <param name="requestObject"></param>
    /// <returns></returns>
    protected FlowHomeVoidResponse Post(string apiMethod, FlowHomeRequest requestObject)
    {
      // No success payload is expected, so only the failure type is mapped.
      requestObject.ResponseMapping = ResponseMappingCalculator.CalculateResponseMapping(new List<ZalsaZoSerializable>()
      {
        new FlowHomeFailure()
      });

      // The reply is read as a string-typed response; only IsSuccess and Failure are used from it.
      var result = PostImplementation<FlowHomeResponse<string>>(apiMethod, requestObject);

      if (!result.IsSuccess)
        return new FlowHomeVoidResponse(result.Failure);

      return new FlowHomeVoidResponse();
    }


    /// <summary>
    /// Private POST method
    /// </summary>
    /// <typeparam name="TResponseType"></typeparam>
    /// <param name="apiMethod"></param>
    /// <param name="requestObject"></param>
    /// <returns></returns>
    private TResponseType PostImplementation<TResponseType>(string apiMethod, ZalsaZoSerializable requestObject)
    {
      // UriBuilder parses the joined string, so a malformed base address throws here before
      // anything is sent.
      var request = WebRequest.CreateHttp(new UriBuilder(FlowHomeAddress + "/" + apiMethod).ToString());
      request.Method = "POST";

      // The body must be written before GetResponse, which sends the request and waits for the
      // reply.
      BcSerializer.Serialize(requestObject, request.GetRequestStream(), true);
      using (var response = request.GetResponse())
      {
        // An HTTP error status makes GetResponse throw a WebException. That exception is not
        // caught here and reaches the caller instead of becoming a failure response.
        return BcSerializer.Deserialize<TResponseType>(response.GetResponseStream());
      }
    }
   
    /// <summary>
    /// Gets a flowhome offline request json
    /// </summary>
    /// <typeparam name="TResponseType"></typeparam>
    /// <param name="requestObject"></param>
    /// <param name="internalResponseObjects"></param>
    /// <returns></returns>
    protected string GetOfflineFlowHomeRequestJson<TResponseType>(FlowHomeRequest requestObject, List<ZalsaZoSerializable> internalResponseObjects)
      where TResponseType : ZalsaZoSerializable, new()
    {
      if (internalResponseObjects == null)
        internalResponseObjects = new List<ZalsaZoSerializable>();
      internalResponseObjects.Add(new TResponseType());
      internalResponseObjects.Add(new FlowHomeFailure());
      // Same mapping steps as the list-taking Post, including appending to the caller's list.
      requestObject.ResponseMapping = ResponseMappingCalculator.CalculateResponseMapping(internalResponseObjects);

      return BcSerializer.Serialize(requestObject);
    }
  }
}
