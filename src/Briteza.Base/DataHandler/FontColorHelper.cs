using System;
using System.Drawing;
using System.Globalization;

namespace Briteza.Base.DataHandler
{
    public static class FontColorHelper
    {
        /// <summary>
        /// Reads "name,size,R,G,B" (for example "Arial,12,255,0,0"; the colour part may be left
        /// out) into a font and a Color.FromArgb colour. Empty or unparsable text leaves both refs
        /// as they were.
        /// </summary>
        public static void String2FontColor(string _strFontColor, ref Font _objFont, ref Color _objColor)
        {
            if (string.IsNullOrEmpty(_strFontColor))
                return;
            string[] arrPart = _strFontColor.Split(',');
            if (arrPart.Length != 2 && arrPart.Length != 5)
                return;
            string strName = arrPart[0].Trim();
            float fSize;
            if (strName.Length == 0 || !float.TryParse(arrPart[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out fSize) || fSize <= 0)
                return;
            Color objColor = _objColor;
            if (arrPart.Length == 5)
            {
                int[] arrRGB = new int[3];
                for (int i = 0; i < 3; i++)
                {
                    if (!int.TryParse(arrPart[i + 2].Trim(), out arrRGB[i]) || arrRGB[i] < 0 || arrRGB[i] > 255)
                        return;
                }
                objColor = Color.FromArgb(arrRGB[0], arrRGB[1], arrRGB[2]);
            }
            _objFont = new Font(strName, fSize);
            _objColor = objColor;
        }
    }
}
