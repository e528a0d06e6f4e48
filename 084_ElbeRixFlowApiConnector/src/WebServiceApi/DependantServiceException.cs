using System;
using System.Diagnostics;
using System.Security.Permissions;
using System.ServiceModel;
using System.ServiceModel.Channels;

using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi
{
	/// <summary>
	/// <para>An exception that represents the occurrence of a Dependant Server Exception in a service e.g. a messaging system that ActiveMessageCenter uses.
	/// </para>
	/// </summary>
	[Serializable]
	internal class DependantServiceException : Exception
	{
		/// <summary>
		/// The message.
		/// </summary>
		private const string message = "A remote service did not respond or behave as expected.";

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="DependantServiceException"/> is fatal.
		/// <para>Fatal defaults to true as this exception is FatalException. One should be explicit if their implementation needs to disable this or handle it differently.</para>
		/// <para>It is not being used by default as this code has been written to simulate what the original handler had.
		/// The purpose of this class is to provide a structured error mechanism by using <see cref="Exception"/> inheritance.</para>
		/// </summary>
		/// <value>
		///   <c>true</c> if fatal; otherwise, <c>false</c>.
		/// </value>
		public bool Fatal { get; set; }

		/// <summary>
		/// Gets the errors level to use when exception is logged.
		/// </summary>
		/// <value>The error level.</value>
		public TraceLevel TraceLevel { get; protected set; }

		/// <summary>
		/// <para>Initializes a new instance of the <see cref="DependantServiceException"/> class.
		/// </para>
		/// </summary>
		public DependantServiceException(Exception innerException) : base(message, innerException)
		{
			// Every constructor sets Fatal to true, so a caller that wants non-fatal handling must
			// reset it after construction.
			Fatal = true;
			TraceLevel = TraceLevel.Warning;
		}

		/// <summary>
		/// <para>Initializes a new instance of the <see cref="DependantServiceException"/> class.
		/// </para>
		/// </summary>
		public DependantServiceException(string serviceName, string message, Exception innerException) : base(message, innerException)
		{
			// Here the supplied message replaces the fixed default text. Message still appends
			// ServiceName.
			ServiceName = serviceName;
			Fatal = true;
			TraceLevel = TraceLevel.Warning;
		}

		/// <summary>
		/// <para>Initializes a new instance of the <see cref="DependantServiceException"/> class.
		/// </para>
		/// </summary>
		public DependantServiceException(string serviceName, string message) : base(message)
		{
			ServiceName = serviceName;
			Fatal = true;
		}

		/// <summary>
		/// <para>Initializes a new instance of the <see cref="DependantServiceException"/> class.
		/// </para>
		/// </summary>
		public DependantServiceException(string serviceName) : base(message)
		{
			// Message appends the name when one is set, e.g. "A remote service did not respond or
			// behave as expected. Service Name: Billing". A null or empty name leaves the base
			// message unchanged.
			ServiceName = serviceName;
			Fatal = true;
			TraceLevel = TraceLevel.Warning;
		}

		/// <summary>
		/// Gets the service name of the service which caused this exception.
		/// </summary>
		/// <value>The service name string.</value>
		public string ServiceName { get; }

		/// <summary>
		/// Gets the exception message.
		/// </summary>
		/// <returns>
		/// The error message that explains the reason for the exception, or an empty string("").
		/// </returns>
		public override string Message => string.IsNullOrEmpty(ServiceName) ? base.Message : base.Message + " Service Name: " + ServiceName;
	}
}
