/*
 * Static helpers for log handling: they decide which log families carry a codified type, join
 * string lists into a delimited string wrapped in start and end markers, and check whether a time
 * interval has passed since a last processing time. The interval check allows a margin of a few
 * hours for intervals of one day or more. The demo-mode marker constant is what log rows look for
 * in, and append to, their additional field.
 */
using System;
using System.Collections.Generic;

namespace EvsaBex
{
    public static class Common
    {
        #region Members

        #region Constant and readonly

        public const string DemoModeString = "-DEMOMODE-";
        public const string LogFileExtension = ".txt";
        public const string TempExtension = ".tmp";
        public const int LogFileNameLenght = 28;

        #endregion

        #endregion

        #region Static public methods

        /// <summary>
        /// Returns true only for Main, Connection, Maintenance and Dispenser. Every other family,
        /// including Unknown and any value outside the enum, gives false.
        /// </summary>
        public static bool HasCodifiedType(E_TWLogFamily pFamily)
        {
            bool aReturnValue = false;

            try
            {
                switch (pFamily)
                {
                    case E_TWLogFamily.Main:
                    case E_TWLogFamily.Connection:
                    case E_TWLogFamily.Maintenance:
                    case E_TWLogFamily.Dispenser:
                        aReturnValue = true;
                        break;
                    case E_TWLogFamily.DataChanged:
                    case E_TWLogFamily.Calibration:
                    case E_TWLogFamily.Board:
                    case E_TWLogFamily.Registration:
                        aReturnValue = false;
                        break;
                    case E_TWLogFamily.Unknown:
                    default:
                        aReturnValue = false;
                        break;
                }
            }
            catch
            {
                aReturnValue = false;
            }

            return aReturnValue;
        }

        public static String GetSeparatorString(List<String> pList)
        {
            try
            {
                // The defaults wrap items in braces and use a semicolon separator.
                return GetSeparatorString(pList, ";", "{", "}");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Each item is followed by the separator, so the result keeps a trailing one. For example,
        /// ["A","B"] with the defaults gives "{A;B;}", while a null or empty list gives "{}".
        /// </summary>
        public static String GetSeparatorString(List<String> pList, String pSeparator, String pStart, String pEnd)
        {
            String aReturnValue = String.Empty;

            try
            {
                aReturnValue = pStart;

                if (pList != null)
                {
                    for (int i = 0; i < pList.Count; i++)
                    {
                        aReturnValue = aReturnValue + pList[i] + pSeparator;
                    }
                }

                aReturnValue = aReturnValue + pEnd;

                return aReturnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static bool IsIntervalExpired(TimeSpan pTimeInterval, DateTime pLastProcessing)
        {
            try
            {

                // The default margin is 2 hours.
                return IsIntervalExpired(pTimeInterval, pLastProcessing, 2);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static bool IsIntervalExpired(TimeSpan pTimeInterval, DateTime pLastProcessing, int pMoreThanOneDayHourOffset)
        {
            try
            {
                TimeSpan aInterval;

                // Days counts whole days only, so 23 hours gives 0 and takes the exact comparison.
                // For 1 day with an offset of 2, the check expires after 22 hours.
                if (pTimeInterval.Days >= 1)
                {
                    aInterval = pTimeInterval - new TimeSpan(pMoreThanOneDayHourOffset, 0, 0);
                }
                else
                {
                    // Se < 1 giorno non lascia nessun margine..
                    aInterval = pTimeInterval;
                }

                // E' scaduto l'intervallo?                
                return (DateTime.Now - pLastProcessing) >= aInterval;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
