/*
 * A named custom property whose Value is either a single string or a list of string dictionaries,
 * tagged by Type and carrying a Columns string list.
 */
namespace ElbeRix.Portal.DTO.Session
{
    using System.Collections.Generic;

    public class CustomProperty
    {
        #region Public Properties

        public string Name { get; set; }

        public CustomPropertyType Type { get; set; }

        public List<string> Columns { get; set; }

        public CustomPropertyValue Value { get; set; }

        #endregion

        #region Public Enums

        public enum CustomPropertyType
        {
            String,

            Table
        }

        #endregion

        /// <summary>
        /// This base is empty, so callers cast to StringValue or TableValue; nothing here keeps
        /// that subclass in step with Type.
        /// </summary>
        public abstract class CustomPropertyValue
        {
        }

        public class StringValue : CustomPropertyValue
        {
            #region Public Properties

            public string Value { get; set; }

            #endregion
        }

        public class TableValue : CustomPropertyValue
        {
            #region Public Properties

            public List<Dictionary<string, string>> Value { get; set; }

            #endregion
        }
    }
}
