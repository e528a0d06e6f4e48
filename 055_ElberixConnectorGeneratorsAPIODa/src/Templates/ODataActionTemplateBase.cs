namespace Elberix.Connector.Generators.API.OData.Templates
{
    using System;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Base of the text templates: collects the written text and turns values into text with the
    /// invariant culture.
    /// </summary>
    public class ODataActionTemplateBase
    {
        public StringBuilder GenerationEnvironment { get; } = new StringBuilder();

        public ToStringInstanceHelper ToStringHelper { get; } = new ToStringInstanceHelper();

        public void Write(string textToAppend)
        {
            this.GenerationEnvironment.Append(textToAppend);
        }

        public class ToStringInstanceHelper
        {
            public string ToStringWithCulture(object objectToConvert)
            {
                return Convert.ToString(objectToConvert, CultureInfo.InvariantCulture);
            }
        }
    }
}
