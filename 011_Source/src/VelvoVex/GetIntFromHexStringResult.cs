/*
 * Carries a hex-to-int conversion's outcome: whether it worked, the value and a truncation flag.
 */
using System;

namespace VelvoVex
{
    /// <summary>Risultato di Conversion/MemoryWord.GetIntFromHexString.</summary>
    [Serializable]
    public class GetIntFromHexStringResult
    {
        public bool Success = false;
        public int Result = 0;
        public bool IsCut = false;
    }
}
