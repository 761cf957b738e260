/*
 * Contract for a set of boolean flags exposed both as a bool array and as one long word, with
 * indexed get and set and a settable count.
 */
using System;

namespace VelvoVex
{
    public interface IFlagAndWordBase
    {
        int FlagCount { get; }
        long FlagsWord { get; set; }
        bool[] Flag { get; set; }
        Type FlagEnumerationType { get; set; }
        bool GetFlag(int pIndex);
        void SetFlag(int pIndex, bool pValue);
        void SetFlagCount(int pNOfFlags);
    }
}
