/*
 * Contract for flags kept in a MemoryWordList. Each flag is addressed either by one bit index
 * across the whole list or by a word index plus a bit index inside that word.
 */
using System;
using SelbeBex;

namespace VelvoVex
{
    public interface IFlagsEnumOnWordListBase
    {
        int FlagCount { get; }
        MemoryWordList FlagsWords { get; set; }
        Type FlagEnumerationType { get; set; }
        bool GetFlag(int pWordListBitIndex);
        void SetFlag(int pWordListBitIndex, bool pValue);
        void SetFlag(int pWordIndex, int pBitIndex, bool pValue);
        bool GetFlag(int pWordIndex, int pBitIndex);
        void SetFlagCount(int pNOfFlags);
    }
}
