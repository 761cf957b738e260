// Stand-in for the data classes of the outside USB board driver HERO_MPUSBDrv (not the product's code):
// an area of the SAET board's byte memory, read or written over USB. Values are LSB first, two's complement.
using System;

namespace HERO_MPUSBDrv
{
    /// <summary>Start address and length of an area of the board's byte memory.</summary>
    public class MPUSBAreaAddressDefinition
    {
        public MPUSBAreaAddressDefinition(int pStartingAddress, int pNOfBytes)
        {
            StartingAddress = pStartingAddress;
            NOfBytes = pNOfBytes;
        }
        public int StartingAddress { get; set; }
        public int NOfBytes { get; set; }
    }

    /// <summary>Area to read.</summary>
    public class MPUSBReadAreaArgs : MPUSBAreaAddressDefinition
    {
        public MPUSBReadAreaArgs(int pStartingAddress, int pNOfBytes) : base(pStartingAddress, pNOfBytes) { }
    }

    /// <summary>Bytes of an area and the conversions the driver's callers use.</summary>
    public class MPUSBByteArea
    {
        protected byte[] _ByteArray = new byte[0];

        public byte[] ByteArray
        {
            get { return _ByteArray; }
            set { _ByteArray = value ?? new byte[0]; }
        }
        public int NOfBytes
        {
            get { return _ByteArray.Length; }
        }

        public int GetIntFromSubByteArray(int pStart, int pNOfBytes)
        {
            return (int)GetUIntFromSubByteArray(pStart, pNOfBytes);
        }
        public uint GetUIntFromSubByteArray(int pStart, int pNOfBytes)
        {
            uint v = 0;
            for (int i = Math.Min(pNOfBytes, 4) - 1; i >= 0; i--)
                v = (v << 8) | _ByteArray[pStart + i];
            return v;
        }
        public void SetIntInSubByteArray(int pValue, int pStart, int pNOfBytes)
        {
            SetUIntInSubByteArray((uint)pValue, pStart, pNOfBytes);
        }
        public void SetUIntInSubByteArray(uint pValue, int pStart, int pNOfBytes)
        {
            for (int i = 0; i < pNOfBytes && pStart + i < _ByteArray.Length; i++)
                _ByteArray[pStart + i] = (byte)(pValue >> (8 * Math.Min(i, 3)) & (i < 4 ? 0xFF : 0));
        }
    }

    /// <summary>Result of a read: the bytes of the area.</summary>
    public class MPUSBReadAreaResult : MPUSBByteArea
    {
        public bool Successful { get; set; }
    }

    /// <summary>Area to write: start address and bytes.</summary>
    public class MPUSBWriteAreaArgs : MPUSBByteArea
    {
        public MPUSBWriteAreaArgs() { }
        public MPUSBWriteAreaArgs(int pStartingAddress, int pNOfBytes)
        {
            StartingAddress = pStartingAddress;
            _ByteArray = new byte[pNOfBytes];
        }
        public int StartingAddress { get; set; }

        public void AddByteArray(byte[] pBytes)
        {
            byte[] b = new byte[_ByteArray.Length + pBytes.Length];
            _ByteArray.CopyTo(b, 0);
            pBytes.CopyTo(b, _ByteArray.Length);
            _ByteArray = b;
        }
    }
}
