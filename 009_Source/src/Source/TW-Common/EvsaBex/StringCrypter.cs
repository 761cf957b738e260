using System;
using HERO_License;

namespace EvsaBex
{
    /// <summary>
    /// Cotiene i metodi inerenti la gestione della codifica/decodifica
    /// di sorgenti di testo.
    /// </summary>
    public static class StringCrypter
    {
        #region Constants

        /// <summary>
        /// Crypt and Decrypt both read this array on every call. Text is only restored with the
        /// same key that encoded it.
        /// </summary>
        internal static byte[] CryptKey =
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        #endregion Constants

        #region Methods

        /// <summary>
        /// Crypts the specified value.
        /// </summary>
        /// <param name="pValue">The p value.</param>
        /// <returns></returns>
        public static String Crypt(String pValue)
        {
            try
            {
                // Unlike Decrypt, there is no empty-string check here, so empty input goes to the
                // encoder as is.
                Crypting aCrypting = new Crypting(CryptKey);
                Byte[] aByteArray;

                aByteArray = aCrypting.EncodeASCIIString(pValue);

                // The bytes become text through GetStringFromByteArray. Decrypt reverses this with
                // GetByteArrayFromString.
                return HERO_License.Common.GetStringFromByteArray(aByteArray);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Decrypts the specified value.
        /// </summary>
        /// <param name="pValue">The p value.</param>
        /// <returns></returns>
        public static String Decrypt(String pValue)
        {
            try
            {
                // Empty input returns empty without building a decoder. Null is not equal to
                // String.Empty, so it is passed on.
                if (pValue != String.Empty)
                {
                    Crypting aCrypting = new Crypting(CryptKey);
                    Byte[] aByteArray = HERO_License.Common.GetByteArrayFromString(pValue);

                    return aCrypting.DecodeASCIIString(aByteArray);
                }
                else
                {
                    return String.Empty;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        #endregion Methods
    }
}
