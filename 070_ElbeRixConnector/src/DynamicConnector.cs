using ElbeRix.Connector.Contracts;
using ElbeRix.Connector.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Connector
{
    /// <summary>
    /// A connector that dynamically defines its input and output contracts, and that 
    /// routes the execution of a command based on its configuration.
    /// <para>
    /// The point of a dynamic connector is to facilitate flexible connector configurations.
    /// An example would be that the same connector could be used to execute both a Select
    /// and a Non-Select query against a SQL database, without the need to manually switch
    /// between different connector configurations based on the query's type.
    /// </para>
    /// <para>
    /// A DynamicConnector has zero (or more) commands, which at most specify their input 
    /// and output contracts; the implementation of these commands are taken from its 
    /// configuration.
    /// </para>
    /// </summary>
    public abstract class DynamicConnector : IConnector
    {
        /// <summary>
        /// The namespace used for configuration elements that specify contracts.
        /// </summary>
        private readonly XNamespace contractNameSpace = "http://elberix.se/connectorApplication/contract/1.0";

        /// <summary>
        /// Gets a value indicating the namespace of XML nodes that is declared as configuration
        /// for this Connector.
        /// </summary>
        public abstract XNamespace Namespace { get; }

        /// <summary>
        /// Initializes the Connector implementation.
        /// </summary>
        /// <param name="globalConfigurationEl">The value of the root element in this Process' global 
        /// configuration (does not include the Connector wrapping element).
        /// </param>
        public abstract void InitFromConfiguration(XElement globalConfigurationEl, string workingDirectory);

        /// <summary>
        /// Executes a particular command.
        /// </summary>
        /// <param name="commandConfigurationEl">The value of the root element in this Command's 
        /// configuration (does not include the Command wrapping element).</param>
        /// <param name="input">The input to the Command.</param>
        /// <param name="commandInventory">Contains methods for querying all Nodes and Commands
        /// in the Process.</param>
        public abstract ConnectorOutput ExecuteCommand(XElement commandConfigurationEl, ConnectorInput input, ICommandInventory commandInventory);

        /// <summary>
        /// Gets the contract for a Command and some information about the context.
        /// The input and output contracts returned from the GetCommandMetadata method can 
        /// be assumed to be compatible with ConnectorInput.Data and ConnectorOutput.Data.
        /// </summary>
        /// <param name="commandConfigurationEl">The value of the root element in this Command's configuration (does not include the Command wrapping element).</param>
        /// <param name="messageHeaders">Header information about the message.</param>
        /// <returns>The Command's meta data.</returns>
        public CommandMetadata GetCommandMetadata(XElement commandConfigurationEl, IDictionary<string, string> messageHeaders)
        {
            // messageHeaders is not used; contracts come only from the command configuration.
            return new CommandMetadata()
            {
                Input = GetInputContract(commandConfigurationEl),
                Output = GetOutPutContract(commandConfigurationEl)
            };
        }

        /// <summary>
        /// Retrieves the inputcontract 
        /// </summary>
        /// <param name="configurationEl">The connector configurationEl.</param>
        /// <returns></returns>
        private Contract GetInputContract(XElement configurationEl)
        {
            // A missing contract element or a missing input child both give an unspecified
            // contract rather than an error.
            if (configurationEl.Element(contractNameSpace + "contract") == null)
            {
                // return unspecified input contract.
                return new UnspecifiedContract();
            }

            XElement contractEl = configurationEl.Element(contractNameSpace + "contract");

            if (contractEl.Element(contractNameSpace + "input") == null)
            {
                // return unspecified input contract.
                return new UnspecifiedContract();
            }

            XElement inputContractEl = contractEl.Element(contractNameSpace + "input");
            // Only the first input element is read; any further ones are ignored.
            return ParseContractXElement(inputContractEl);
        }

        /// <summary>
        /// Retrieves the outputcontract 
        /// </summary>
        /// <param name="configurationEl">The connector configurationEl.</param>
        /// <returns></returns>
        private Contract GetOutPutContract(XElement configurationEl)
        {
            // Same rule as the input side: no contract or no output child gives an unspecified
            // contract.
            if (configurationEl.Element(contractNameSpace + "contract") == null)
            {
                // return unspecified output contract.
                return new UnspecifiedContract();
            }

            XElement contractEl = configurationEl.Element(contractNameSpace + "contract");

            if (contractEl.Element(contractNameSpace + "output") == null)
            {
                // return unspecified output contract.
                return new UnspecifiedContract();
            }

            XElement outputContractEl = contractEl.Element(contractNameSpace + "output");
            return ParseContractXElement(outputContractEl);
        }

        /// <summary>
        /// Parses the contractEl to a output or input contract 
        /// </summary>
        /// <param name="contractEl">Element with input/output contract.</param>
        /// <returns></returns>
        private Contract ParseContractXElement(XElement contractEl)
        {
            // Contract kinds are checked in this fixed order, so if several child elements are
            // present the first match here wins.
            if (contractEl.Element(contractNameSpace + "unspecified") != null)
            {
                return new UnspecifiedContract();
            }
            else if (contractEl.Element(contractNameSpace + "simpleValue") != null)
            {
                XElement el = contractEl.Element(contractNameSpace + "simpleValue");

                var multiple = false;  // Default value.

                if (el.Attribute("multiple") != null)
                {
                    // bool.Parse accepts only "true" or "false" in any case and throws
                    // FormatException for anything else.
                    multiple = bool.Parse(el.Attribute("multiple").Value);
                }

                return new Contracts.SimpleValueContract() { Multiple = multiple };
            }
            else if (contractEl.Element(contractNameSpace + "typedSimpleValue") != null)
            {
                XElement el = contractEl.Element(contractNameSpace + "typedSimpleValue");

                var multiple = false;  // Default value.

                // The type attribute is required; multiple defaults to false when absent.
                if (el.Attribute("type") == null)
                {
                    throw new ArgumentNullException("No type supplied for typedSimpleValue in contract declaration of dynamic connector");
                }

                if (el.Attribute("multiple") != null)
                {
                    multiple = bool.Parse(el.Attribute("multiple").Value);
                }

                string type = el.Attribute("type").Value;
                Type dotNetType;

                // Names are matched by exact case, so "int32" is rejected by the default case.
                switch (type)
                {
                    case "Boolean":
                        dotNetType = typeof(Boolean);
                        break;
                    case "Byte":
                        dotNetType = typeof(Byte);
                        break;
                    case "Char":
                        dotNetType = typeof(Char);
                        break;
                    case "Decimal":
                        dotNetType = typeof(Decimal);
                        break;
                    case "Double":
                        dotNetType = typeof(Double);
                        break;
                    case "Int16":
                        dotNetType = typeof(Int16);
                        break;
                    case "Int32":
                        dotNetType = typeof(Int32);
                        break;
                    case "Int64":
                        dotNetType = typeof(Int64);
                        break;
                    case "Single":
                        dotNetType = typeof(Single);
                        break;
                    case "String":
                        dotNetType = typeof(String);
                        break;
                    case "DateTime":
                        dotNetType = typeof(DateTime);
                        break;
                    default:
                        throw new ArgumentException("Invalid type supplied for typedSimpleValue in contract declaration of dynamic connector");
                }

                return new Contracts.TypedSimpleValueContract(dotNetType) { Multiple = multiple };
            }
            else if (contractEl.Element(contractNameSpace + "record") != null)
            {
                XElement el = contractEl.Element(contractNameSpace + "record");
                var multiple = false; //Default value
                var fields = new Dictionary<String, Contract>();

                if (el.Attribute("multiple") != null)
                {
                    multiple = Boolean.Parse(el.Attribute("multiple").Value);
                }
                // Elements never yields null, so the null check below cannot trigger.
                foreach (var field in el.Elements(contractNameSpace + "field"))
                {
                    if (field == null)
                    {
                        throw new ArgumentNullException("No field element defined in record contract for dynamic connector");
                    }

                    var keyAtt = field.Attribute("key");
                    if (keyAtt == null)
                    {
                        throw new ArgumentNullException("No key attribute defined in record contract for dynamic connector");
                    }

                    // Parse the fields like the input and output contract itself.
                    fields.Add(keyAtt.Value, ParseContractXElement(field));
                }
                return new Contracts.RecordContract() { Fields = fields, Multiple = multiple };
            }
            else // If no other contract, throw an exception.
            {
                throw new Exception("Unknown contract type provided in contract definition of dynamic connector");
            }
        }
    }
}
