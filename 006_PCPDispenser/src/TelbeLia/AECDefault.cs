using System;

namespace TelbeLia
{
    /// <summary>
    /// Conversione degli indirizzi AECV (registri a 32 bit della scheda AEC) in indirizzi ModBus (parole a 16 bit,
    /// 1-based): il registro AECV n occupa le parole 2n+1 e 2n+2 (l'indice scheda si legge all'AECV 3).
    /// </summary>
    public static class AECModBusAddressConversion
    {
        /// <summary>
        /// Each AECV register spans two ModBus words. For example, AECV 110 starts at word 221, and
        /// AECV 113 starts at word 227.
        /// </summary>
        public static int GetModBusStartingAddress(int pAECVStartingAddress)
        {
            return 2 * pAECVStartingAddress + 1;
        }
    }

    /// <summary>
    /// Valori di default e conversioni delle schede AEC/SAET.
    /// </summary>
    public static class AECDefault
    {
        /// <summary>Velocità massima della pompa (campo di 12 bit della control word).</summary>
        public static int MaxSpeed = 4095;

        /// <summary>Passi per ml della calibrazione volumetrica di default.</summary>
        public static double DefaultVolumetricCalibration = 400;

        /// <summary>Unità peso della scheda SAET: 1 mg.</summary>
        public static double ConvertSAETDeviceWeightToGrams(int pDeviceWeight)
        {
            return pDeviceWeight / 1000.0;
        }

        public static int ConvertGramsToSAETDeviceWeight(double pGrams)
        {
            // Math.Round uses midpoint-to-even rounding. For example, 1.2346 g gives 1235.
            return (int)Math.Round(pGrams * 1000.0, 0);
        }

        /// <summary>Temperatura SAET: un byte, °C + 50 (da -50 a 205 °C).</summary>
        public static int ConvertFromSAETTemperature(byte pSAETTemperature)
        {
            return pSAETTemperature - 50;
        }

        public static byte ConvertToSAETTemperature(int pTemperature)
        {
            // The result is clamped to the byte range. For example, 25 °C gives 75, -60 °C gives
            // 0, and 300 °C gives 255.
            return (byte)Math.Max(0, Math.Min(255, pTemperature + 50));
        }

        /// <summary>
        /// Versione hardware per cui è fatto un file .hex: i file sono già scelti per famiglia (sequential hw 1-9,
        /// simultaneous hw 10-18), e un firmware vale per il numero hardware della scheda (la release no).
        /// </summary>
        public static double GetHardwareVersion(double pHexFileVersion, double pBoardHardwareVersion)
        {
            return Math.Floor(pBoardHardwareVersion);
        }

        /// <summary>
        /// Only the integer parts are compared. For example, 3.2 and 3.7 match, but 3.9 and 4.0 do
        /// not.
        /// </summary>
        public static bool IsCompatibleHardwareVersion(double pHexHardwareVersion, double pBoardHardwareVersion)
        {
            return Math.Floor(pHexHardwareVersion) == Math.Floor(pBoardHardwareVersion);
        }
    }
}
