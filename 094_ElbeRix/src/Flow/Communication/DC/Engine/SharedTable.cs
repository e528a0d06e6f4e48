/*
 * Holds tabular data as a list of field names and a list of rows, where each row is a list of
 * objects.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Engine
{
    public class SharedTable
    {
        #region ***Fields***

        private List<string> fieldNames;
        private List<List<object>> rows;

        #endregion

        #region ***Properties***

        public List<string> FieldNames
        {
            get { return fieldNames; }
            set { fieldNames = value; }
        }

        public List<List<object>> Rows
        {
            get { return rows; }
            set { rows = value; }
        }
        #endregion        

        #region ***Constructors***

        /// <summary>
        /// Starts both lists empty rather than null, so callers can add to them at once. Nothing
        /// ties a row's length or column order to FieldNames.
        /// </summary>
        public SharedTable()
        {
            FieldNames = new List<string>();
            Rows = new List<List<object>>();
        }
        #endregion        
            
    }
}
