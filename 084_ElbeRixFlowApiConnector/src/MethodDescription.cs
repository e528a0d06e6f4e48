namespace ElbeRix.Flow.ApiConnector
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ElbeRix.Flow.Communication;
    using ElbeRix.Framework;
    using ElbeRix.Flow.ApiConnector.Contracts;

    #endregion

    /// <summary>
    /// Defines a description of a method provided by the api connector
    /// </summary>
    public class MethodDescription
    {
        #region Constructors and Destructors

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="identifier">The identifier</param>
        /// <param name="displayName">The display name for the method</param>
        /// <param name="hasSideEffects">Whether the method has side effects</param>
        /// <param name="inputs">The inputs to the method</param>
        /// <param name="outputs">The outputs from the method</param>
        public MethodDescription(string identifier, string displayName, bool hasSideEffects, IEnumerable<InputParameterDescription> inputs, IEnumerable<MethodParameterDescription> outputs)
        {
            // The identifier and display name must be non-empty. Description may stay null.
            Arg.ThrowIfNullOrEmpty(identifier, nameof(identifier));
            Arg.ThrowIfNullOrEmpty(displayName, nameof(displayName));

            Identifier = identifier;
            DisplayName = displayName;
            HasSideEffects = hasSideEffects;
            // The inputs and outputs are copied into arrays, so later changes to the source
            // sequences do not show through. A null sequence makes ToArray throw.
            Inputs = inputs.ToArray();
            Outputs = outputs.ToArray();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Description of the method, if any
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The name to display in the UI for the method
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// The identifier of the method
        /// </summary>
        public string Identifier { get; private set; }

        /// <summary>
        /// Whether the method has side effects i.e. whether it modifies
        /// the existing state in the receiving system or not.
        /// </summary>
        public bool HasSideEffects { get; private set; }

        /// <summary>
        /// Gets the inputs for the method
        /// </summary>
        public virtual IEnumerable<InputParameterDescription> Inputs { get; }

        /// <summary>
        /// Gets the outputs for the method
        /// </summary>
        public virtual IEnumerable<MethodParameterDescription> Outputs { get; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// See <see cref="object.ToString"/>
        /// </summary>
        /// <returns>The display name</returns>
        public override string ToString()
        {
            // The display name is returned so that lists in the UI can show the method directly.
            return this.DisplayName;
        }

        #endregion
    }

    /// <summary>
    /// Defines an attribute for scopes used by the apiconnector
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class OAuth2AuthorizationAttribute : Attribute
    {
        #region Public Properties

        /// <summary>
        /// The Authorization Url
        /// </summary>
        public string AuthorizationUrl { get; }

        /// <summary>
        /// The Flow
        /// </summary>
        public string Flow { get; }

        /// <summary>
        /// The Scope
        /// </summary>
        public string Scope { get; }

        /// <summary>
        /// The scope description
        /// </summary>
        public string ScopeDescription { get; }

        /// <summary>
        /// The Token Url
        /// </summary>
        public string TokenUrl { get; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="scope">The used scope</param>
        /// <param name="scopeDescription">The description of the scope</param>
        /// <param name="flow">The Flow</param>
        /// <param name="authorizationUrl">The authorization url</param>
        /// <param name="tokenUrl">The token url</param>
        public OAuth2AuthorizationAttribute(string scope, string scopeDescription, string flow, string authorizationUrl = null, string tokenUrl = null)
        {
            // No argument is validated. The authorization and token URLs stay null when omitted.
            this.Scope = scope;
            this.ScopeDescription = scopeDescription;
            this.Flow = flow;
            this.AuthorizationUrl = authorizationUrl;
            this.TokenUrl = tokenUrl;
        }

        #endregion
    }
}
