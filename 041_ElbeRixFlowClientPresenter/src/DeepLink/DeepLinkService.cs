/*
 * Sorts incoming URIs into deep-link types, checks them, and keeps at most one pending event per
 * type until a receiver handles it. Register works out the type from the URI host, and also from
 * the path when the host is the app-link host. It then decodes the query through the injected
 * decoder and parses the workflow GUID. An invalid link is dropped and reported as None. Receive
 * later offers the pending events of the requested types to a receiver and removes only those it
 * reports as Handled. ContainsEvent tests for a type without using up the event.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.DeepLink
{
    public class DeepLinkService : IDeepLinkService
    {
        /// <summary>
        /// Keyed by type. A newer link of the same type replaces the
        /// pending one.
        /// </summary>
        public Dictionary<DeepLinkType, DeepLinkEvent> PendingEvents { get; } =
            new Dictionary<DeepLinkType, DeepLinkEvent>();

        private readonly IDeepLinkUrlDecoder _urlDecoder;

        public const string CustomDataScheme = "ncflow";

        public const string RunWorkflowPathPrefix = "/workflow";
        public const string ConnectServerPathPrefix = "/connectserver";

        public const string CustomSchemeConnectServer = "connectserver";
        public const string CustomSchemeRunWorkflow = "runworkflow";
        public const string CustomSchemeExternalAppSuccess = "ncflowsuccess";
        public const string CustomSchemeExternalAppFailure = "ncflowfailed";
        public const string AppLinkHost = "home.applink.example";

        public const string WorkflowParamIdKey = "workflowID";
        public const string ConnectServerParamKey = "server";

        public const string Authenticate = "authenticate";

        public DeepLinkService(IDeepLinkUrlDecoder urlDecoder) =>
            _urlDecoder = urlDecoder;

        /// <summary>
        /// Returns the type that was stored, or None when nothing was stored. The decoder is called
        /// before validation, so it runs even for an unknown URI and is passed null when Register
        /// receives null.
        /// </summary>
        public DeepLinkType Register(Uri uri)
        {
            var type = GetDeepLinkType(uri);
            var parameters = _urlDecoder.DecodeUriQuery(uri);
            var workflowIdentity = GetWorkflowIdentity(parameters);
            if (!IsValidDeepLink(type, parameters, workflowIdentity))
            {
                return DeepLinkType.None;
            }

            // A link of any type other than run-workflow stores Guid.Empty here, unless it also
            // carries a workflowID that parses as a GUID.
            PendingEvents[type] = new DeepLinkEvent(
                uri,
                type,
                parameters,
                workflowIdentity.Otherwise(Guid.Empty));
            return type;
        }

        private static bool IsValidDeepLink(
            DeepLinkType type,
            IDictionary<string, string> parameters,
            IMaybe<Guid> workflowIdentity)
        {
            if (type is DeepLinkType.None)
            {
                return false;
            }

            // A run-workflow link is rejected when workflowID is missing or is not a GUID, for
            // example "abc".
            if (type is DeepLinkType.AppLinkRunWorkflow && workflowIdentity.IsNone())
            {
                return false;
            }

            // A connect-server link only needs the server key to be present, so an empty value
            // still passes. Every other non-None type is accepted with no further check.
            return !(type is DeepLinkType.AppLinkConnectServer && !parameters.ContainsKey(ConnectServerParamKey));
        }

        private static DeepLinkType GetDeepLinkType(Uri uri)
        {
            if (uri is null)
            {
                return DeepLinkType.None;
            }

            // The host alone decides the type, except for the app-link host. There LocalPath must
            // equal a prefix exactly, so a path such as "/workflow/x" falls through to None.
            switch (uri.Host)
            {
                case AppLinkHost when uri.LocalPath == RunWorkflowPathPrefix:
                case CustomSchemeRunWorkflow:
                    return DeepLinkType.AppLinkRunWorkflow;
                case AppLinkHost when uri.LocalPath == ConnectServerPathPrefix:
                case CustomSchemeConnectServer:
                    return DeepLinkType.AppLinkConnectServer;
                case "openid":
                    return DeepLinkType.OpenIdLogin;
                case CustomSchemeExternalAppSuccess:
                    return DeepLinkType.ExternalAppResultSuccess;
                case CustomSchemeExternalAppFailure:
                    return DeepLinkType.ExternalAppResultFailure;
                case Authenticate:
                    return DeepLinkType.Authenticate;
                default:
                    return DeepLinkType.None;
            }
        }

        private static IMaybe<Guid> ParseGuid(string value) =>
            Guid.TryParse(value, out var parsed)
                ? MaybeExtensions.ToSome(parsed)
                : new None<Guid>();

        /// <summary>
        /// A missing key and an unparsable value both give None, so callers cannot tell the two
        /// apart.
        /// </summary>
        private static IMaybe<Guid> GetWorkflowIdentity(Dictionary<string, string> parameters) =>
            parameters
                .GetOrNone(WorkflowParamIdKey)
                .Bind(ParseGuid);

        public void Clear()
            => PendingEvents.Clear();

        /// <summary>
        /// Types are processed in the order given. An event the receiver does not handle stays
        /// pending for a later call. If a type is listed twice, an unhandled event is offered to
        /// the receiver a second time.
        /// </summary>
        public void Receive(IDeepLinkReceiver receiver, params DeepLinkType[] types)
        {
            foreach (var type in types)
            {
                if (!PendingEvents.TryGetValue(type, out var deepLinkEvent))
                {
                    continue;
                }

                var receiverResult = receiver.Receive(deepLinkEvent);
                if (receiverResult != DeepLinkReceiverResult.Handled)
                {
                    continue;
                }

                // Removing an entry here is allowed because the loop walks the types array, not
                // the dictionary.
                PendingEvents.Remove(type);
            }
        }

        public bool ContainsEvent(DeepLinkType type) => PendingEvents.ContainsKey(type);
    }
}
