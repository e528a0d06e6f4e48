using System;
using ElbeRix.Flow.ApiConnector.Contracts;

namespace ElbeRix.Flow.ApiConnector
{
	/// <remarks>
	///     explicitly defines which RuntimeMode should be used by default
	/// </remarks>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
	public class DefaultRuntimeModeAttribute : Attribute
	{
		public DefaultRuntimeModeAttribute(RuntimeMode runtimeMode)
		{
			RuntimeMode = runtimeMode;
		}

		public RuntimeMode RuntimeMode { get; }
	}

	/// <remarks>
	///     explicitly defines the configuration mapping to be used in configuration file
	/// </remarks>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
	public class ConfigurationMappingAttribute : Attribute
	{
		public ConfigurationMappingAttribute(string mapping)
		{
			Mapping = mapping;
		}

		public string Mapping { get; }
	}

	/// <remarks>
	///     Determines which operations use basic authorization
	/// </remarks>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class BasicAuthorizationAttribute : Attribute
	{
	}

	/// <remarks>
	///     Determines which way/case the operation / object can fail
	/// </remarks>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class CanFailWithAttribute : Attribute
	{
		/// <summary>
		/// Several may be placed on one method, one per failure case; the When text is kept as
		/// Description.
		/// </summary>
		public CanFailWithAttribute(int ErrorCode, string When)
		{
			this.ErrorCode = ErrorCode;
			Description = When;
		}

		public int ErrorCode { get; }

		public string Description { get; }
	}

	/// <summary>
	/// Only one instance is allowed per method, unlike CanFailWith.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class HasSideEffectsAttribute : Attribute
	{
		public HasSideEffectsAttribute(bool hasSideEffects)
		{
			HasSideEffects = hasSideEffects;
		}

		public bool HasSideEffects { get; }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	public class HelpLinkAttribute : Attribute
	{
		public HelpLinkAttribute(string helpLink)
		{
			HelpLink = helpLink;
		}

		/// <summary>
		/// AppendToParent is set only by this overload; the one-argument constructor leaves it
		/// false.
		/// </summary>
		public HelpLinkAttribute(string helpLink, bool appendToParent)
		{
			HelpLink = helpLink;
			AppendToParent = appendToParent;
		}

		public bool AppendToParent { get; }
		public string HelpLink { get; }
	}
}
