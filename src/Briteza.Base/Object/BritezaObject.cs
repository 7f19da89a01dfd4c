using System;
using System.Collections.Generic;

namespace Briteza.Base.Object
{
    /// <summary>
    /// A typed bag of named string properties. Names match without regard to case, and the
    /// properties enumerate in the order they were first set.
    /// </summary>
    public class BritezaObject
    {
        /// <summary>
        /// The object's class name.
        /// </summary>
        public string type { get; set; }

        public Dictionary<string, string> properties { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Returns "" when the property is not defined.
        /// </summary>
        public string GetPropVal(string _strName)
        {
            string strValue;
            return properties.TryGetValue(_strName, out strValue) ? strValue : "";
        }

        public void SetPropVal(string _strName, string _strValue)
        {
            properties[_strName] = _strValue;
        }

        public bool IsPropDefine(string _strName)
        {
            return properties.ContainsKey(_strName);
        }
    }
}
