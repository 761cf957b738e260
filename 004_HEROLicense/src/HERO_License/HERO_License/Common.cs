using System;
using System.Text;

namespace HERO_License
{
    /// <summary>
    /// Common services of HERO_License: the activation key of the classes and the text form of byte arrays
    /// (written from its callers: BaseActivatedClass, RequestCode, BaseSoftwareLicense, RenbeLix, EvsaBex)
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Activation key the classes are compared with (IsActive); every caller passes 8 zero bytes
        /// </summary>
        public static byte[] ActivationKey
        {
            get
            {
                return new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            }
        }

        /// <summary>
        /// Byte array to string: upper case hexadecimal, two characters a byte, no separators
        /// </summary>
        /// <param name="pByteArray"></param>
        /// <returns></returns>
        public static string GetStringFromByteArray(byte[] pByteArray)
        {
            StringBuilder RetValue = new StringBuilder();
            for (int i = 0; i < pByteArray.Length; i++)
            {
                RetValue.Append(pByteArray[i].ToString("X2"));
            }
            return RetValue.ToString();
        }

        /// <summary>
        /// String to byte array, the inverse of GetStringFromByteArray
        /// </summary>
        /// <param name="pString"></param>
        /// <returns></returns>
        public static byte[] GetByteArrayFromString(string pString)
        {
            if (pString.Length % 2 != 0)
            {
                throw new FormatException();
            }
            byte[] RetValue = new byte[pString.Length / 2];
            for (int i = 0; i < RetValue.Length; i++)
            {
                RetValue[i] = Convert.ToByte(pString.Substring(i * 2, 2), 16);
            }
            return RetValue;
        }
    }
}
