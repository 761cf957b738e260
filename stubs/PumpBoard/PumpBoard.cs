// Stand-in for the dispenser's pump boards (not the product's code). See the full version below.
using System;
using System.Collections.Generic;

namespace HERO_MPUSBDrv
{
    public class PumpBoard
    {
        public static readonly List<PumpBoard> Usb = new List<PumpBoard>();
        public readonly byte[] Memory = new byte[1024];
        public int EEPromSaves;
        public byte[] ReadBytes(int pAddress, int pCount) { lock (this) { byte[] b = new byte[pCount]; Array.Copy(Memory, pAddress, b, 0, pCount); return b; } }
        public bool WriteBytes(int pAddress, byte[] pBytes) { lock (this) { pBytes.CopyTo(Memory, pAddress); return true; } }
        public bool SaveOnEEProm() { EEPromSaves++; return true; }
        public bool Program(string[] pHexLines, string pName) { return true; }
    }
}
