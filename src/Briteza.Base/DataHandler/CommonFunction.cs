using System;

namespace Briteza.Base.DataHandler
{
    public static class CommonFunction
    {
        /// <summary>
        /// True for "true" in any case and for a whole number other than 0; false for anything
        /// else, "" and null included.
        /// </summary>
        public static bool ConvertToBool(string _strValue)
        {
            if (string.IsNullOrEmpty(_strValue))
                return false;
            string strValue = _strValue.Trim();
            long lValue;
            if (long.TryParse(strValue, out lValue))
                return lValue != 0;
            return string.Equals(strValue, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
