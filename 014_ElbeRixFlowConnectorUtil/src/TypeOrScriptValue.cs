using System;

namespace ElbeRix.Flow.Connector.Util
{
    public class TypeOrScriptValue
    {
        private object objectValue;
        private string scriptValue;

        /// <summary>
        /// True, is script value False is type value
        /// </summary>
        public bool IsScriptValue { get; private set; }

        /// <summary>
        /// True, if object and script value is null
        /// </summary>
        public bool IsNull
        {
            get
            {
                return objectValue == null && scriptValue == null;
            }
        }

        /// <summary>
        /// True, if object value is type of EmptyOrDefaultValue
        /// </summary>
        public bool IsEmptyOrDefault
        {
            get
            {
                return objectValue is EmptyOrDefaultValue;
            }
        }

        public void Set(object value, bool isScript)
        {
            IsScriptValue = isScript;

            objectValue = isScript ? null : value;
            // A null script leaves both fields null, so IsNull is true while IsScriptValue stays
            // true.
            scriptValue = isScript && value != null ? value.ToString() : null;
        }

        public void SetObjectValueForScript(object value)
        {
            if (!IsScriptValue)
            {
                throw new MemberAccessException("Use this function only when it is script value, to set object value equal script without resolve it, just for execution in designer!");
            }
            // scriptValue is kept, so GetValue still returns the script text; the object value is
            // reachable only through ObjectValue or GetObjectValue.
            objectValue = value;
            IsScriptValue = true;
        }

        public object GetValue()
        {
            if (!IsScriptValue)
            {
                return GetObjectValue();
            }

            return GetScriptValue();
        }

        /// <summary>
        /// Return object value
        /// </summary>
        /// <returns></returns>
        public object GetObjectValue()
        {
            // An EmptyOrDefaultValue wrapper is unwrapped to its default, for example
            // DateTime.MinValue or 0.
            return objectValue is EmptyOrDefaultValue ? ((EmptyOrDefaultValue)objectValue).Value : objectValue;
        }

        /// <summary>
        /// Return script value
        /// </summary>
        /// <returns></returns>
        public string GetScriptValue()
        {
            return scriptValue;
        }

        /// <summary>
        /// Returns DisplayValue name of obj
        /// </summary>
        /// <returns></returns>
        public string GetDisplayValue()
        {
            return GetDisplayName(GetValue());
        }

        /// <summary>
        /// Returns DisplayValue name of obj
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetDisplayName(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            // An empty string is shown as "EMPTY" so a blank setting stays visible in the display
            // text.
            if (obj as string == string.Empty)
            {
                return "EMPTY";
            }

            if (obj is DateTime)
            {
                // Uses the current culture's short date pattern, so DateTime.MinValue shows as a
                // date rather than as blank.
                return ((DateTime)obj).ToShortDateString();
            }
            return obj.ToString();
        }
        #region Getters and Setters

        /// <summary>
        /// Result of script or default type result
        /// </summary>
        public object ObjectValue
        {
            get
            {
                return objectValue;
            }
            set
            {
                // Null is ignored, so this setter cannot clear the value; Set(null, false) does
                // that.
                if (value == null)
                {
                    return;
                }

                objectValue = value;
                // The old scriptValue is not cleared, so IsNull can stay false after switching to
                // object mode.
                IsScriptValue = false;
            }
        }

        /// <summary>
        /// Script that returns object value
        /// </summary>
        public string ScriptValue
        {
            get
            {
                return scriptValue;
            }
            set
            {
                // Null is ignored here too; the old objectValue stays, and GetValue then returns
                // the script.
                if (value == null)
                {
                    return;
                }

                scriptValue = value;
                IsScriptValue = true;
            }
        }

        #endregion Getters and Setters

        public TypeOrScriptValue()
        {
        }
    }
}
