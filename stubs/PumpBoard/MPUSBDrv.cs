// Stand-in for the outside USB board driver HERO_MPUSBDrv.MPUSBDrv (Microchip mpusbapi.dll, Windows only; not the
// product's code). Instance n is the n-th board of PumpBoard.Usb, the boards "plugged" on USB in this process.
using System;
using System.IO;

namespace HERO_MPUSBDrv
{
    public class MPUSBDrv
    {
        private PumpBoard _Board;

        public MPUSBDrv() { }

        /// <summary>USB instance (0-based) of the board this driver talks to.</summary>
        public int Instance { get; set; }

        public bool IsOpened
        {
            get { return _Board != null; }
        }

        public bool OpenInstance(int pInstance)
        {
            Instance = pInstance;
            lock (PumpBoard.Usb)
                _Board = pInstance >= 0 && pInstance < PumpBoard.Usb.Count ? PumpBoard.Usb[pInstance] : null;
            return _Board != null;
        }

        public void Close()
        {
            _Board = null;
        }

        public MPUSBReadAreaResult ReadArea(MPUSBReadAreaArgs pArgs)
        {
            MPUSBReadAreaResult r = new MPUSBReadAreaResult();
            if (_Board != null)
            {
                r.ByteArray = _Board.ReadBytes(pArgs.StartingAddress, pArgs.NOfBytes);
                r.Successful = r.ByteArray != null;
            }
            return r;
        }

        public bool WriteArea(MPUSBWriteAreaArgs pArgs)
        {
            return _Board != null && _Board.WriteBytes(pArgs.StartingAddress, pArgs.ByteArray);
        }

        public bool SaveOnEEProm()
        {
            return _Board != null && _Board.SaveOnEEProm();
        }

        /// <summary>Programs the board with an Intel HEX file (the board's bootloader).</summary>
        public bool ProgramDevice(string pHexFile, string pTurnOffMessage, string pTurnOnMessage, string pTitle)
        {
            return ProgramDevice(pHexFile);
        }

        public bool ProgramDevice(string pHexFile)
        {
            return _Board != null && File.Exists(pHexFile) && _Board.Program(File.ReadAllLines(pHexFile), Path.GetFileName(pHexFile));
        }

        public int GetDeviceCount()
        {
            lock (PumpBoard.Usb)
                return PumpBoard.Usb.Count;
        }
    }
}
