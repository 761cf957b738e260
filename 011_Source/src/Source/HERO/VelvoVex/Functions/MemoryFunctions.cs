/*
 * Static helpers for slicing byte arrays and turning bytes into a MemoryWordList.
 */
namespace VelvoVex
{
    using System;

    public static class MemoryFunctions
    {
        /// <summary>
        /// Copies pLenght bytes starting at pIndex; a range past either end throws from the array
        /// access.
        /// </summary>
        public static byte[] GetSubByteArray(byte[] pByteArray, int pIndex, int pLenght)
        {
            try
            {
                byte[] tmpReturnValue = new byte[pLenght];
                for (int tmpCounter = 0; tmpCounter < pLenght; tmpCounter++)
                {
                    tmpReturnValue[tmpCounter] = pByteArray[pIndex + tmpCounter];
                }
                return tmpReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static MemoryWordList GetWordList(byte[] pByteArray)
        {
            try
            {
                MemoryWordList tmpReturnValue = new MemoryWordList();
                // The result of SetByteArray is ignored, and a null array gives an empty list.
                tmpReturnValue.SetByteArray(pByteArray);
                return tmpReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
