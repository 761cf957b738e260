/*
 * Holds the largest word counts allowed per read and per write for each connection kind. It also
 * holds a lookup from each E_OmronFinsCommands value to its command string, which the static
 * constructor fills once before the type is first used.
 */
using System;
using System.Collections.Generic;

namespace VelvoVex
{
    public static class OmronConstant
    {
        public static int CMODEMaxWriteWords = 29;
        public static int CMODEMaxReadWords = 30;
        public static int SYSWAYMaxWriteWords = 267;
        public static int SYSWAYMaxReadWords = 269;
        public static int ETHERNETDirectMaxWriteWords = 996;
        public static int ETHERNETDirectMaxReadWords = 999;
        public static int ETHERNETNetworkMaxWriteWords = 267;
        public static int ETHERNETNetworkMaxReadWords = 269;

        static OmronConstant()
        {
            try
            {
                // The cast to int[] requires the enum's underlying type to be int, otherwise the
                // static constructor fails and the type cannot be used at all.
                int[] iVal = (int[])Enum.GetValues(typeof(E_OmronFinsCommands));

                _FinsCommand = new Dictionary<E_OmronFinsCommands, string>();
                for (int i = 0; i < iVal.Length; i++)
                {
                    // Each value's string is whatever Conversion.GetHexStringFromInt returns for
                    // it with a width argument of 4.
                    _FinsCommand.Add(
                        (E_OmronFinsCommands)(iVal[i]), 
                        Conversion.GetHexStringFromInt(iVal[i], 4));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private static Dictionary<E_OmronFinsCommands, string> _FinsCommand;
        /// <summary>
        /// A value that has no enum member, such as an arbitrary integer cast to the enum, is not
        /// in the table and throws KeyNotFoundException.
        /// </summary>
        public static string FinsCommand(E_OmronFinsCommands pCmd)
        {
            try
            {
                return _FinsCommand[pCmd];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
