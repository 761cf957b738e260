/*
 * Result types for reads that work over AEC ModBus, SAET MPUSB or both: the board index, the
 * actual dispensing pump step count, the actual dispensing compensation value, and an array of 16
 * pump step counts. Each class receives a SaetAecReadAreaResult in FromSaetAecReadAreaResult and
 * copies its status into the inherited AECCmdResult fields. Only on transport success does it
 * parse the payload, with FromMemoryWordList for ModBus replies or FromMPUSBByteArray for MPUSB
 * replies. ModBus addresses come either from a raw value converted by AECModBusAddressConversion,
 * or from a fixed register with ModBusAECVStartingAddress returning -1. SAETAvailable and the SAET
 * address properties tell callers whether an MPUSB read can be made, and where.
 */
using System;
using VelvoVex;
using HERO_MPUSBDrv;


namespace TelbeLia
{
    /// <summary>
    /// Reads the board index, either as one byte at SAET address 254 or as two ModBus words at raw
    /// address 3.
    /// </summary>
    public class AECGetBoardIndexResult : AECCmdResult, ISaetAecReadableArea
    {
        #region Private Fields

        private int _BoardIndex;

        #endregion // Private Fields

        #region Public Properties

        public int BoardIndex
        {
            get
            {
                return _BoardIndex;
            }
            set
            {
                _BoardIndex = value;
            }
        }

        #endregion // Public Properties

        #region VirtualCommand Methods

        public bool FromMemoryWordList(MemoryWordList pWordList)
        {
            bool Res = false;
            try
            {
                // The unsigned word-list value is cast to Int32 and passed through
                // AECWriteAgitationTimeArgs.GetBoardIndex. The ModBus path therefore does not
                // store the raw register value directly.
                Int32 BIval = (Int32)pWordList.UnsignedNumericValue;
               _BoardIndex = AECWriteAgitationTimeArgs.GetBoardIndex(BIval);
                Res = true;
            }
            catch { Res = false; }
            return Res;
        }
        public bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
        {
            bool Res = false;
            try
            {
                // Uses the reply's NOfBytes rather than SAETNOfBytes, so the parsed width follows
                // however many bytes the reply holds.
                _BoardIndex = pMPUSBResult.GetIntFromSubByteArray(0, pMPUSBResult.NOfBytes);
                Res = true;
            }
            catch { Res = false; }
            return Res;
        }
        public bool FromSaetAecReadAreaResult(SaetAecReadAreaResult pReadAreaResult)
        {
            bool Res = false;
            try
            {
                // Quale Processo di Comunicazione e'stato usato ?
                _SendMsgResult = pReadAreaResult;
                _eResult = _SendMsgResult.eResult;
                _NACKErrorCode = _SendMsgResult.NackErrorCode;
                _RunTimeException = _SendMsgResult.RunTimeException;
                _CmdExecuted = (_SendMsgResult.eResult == E_MessageResult.Success);
                // Res is set true before parsing. A failed transport result therefore returns true
                // with _CmdExecuted false, and callers need both flags to know that a value was
                // actually read.
                Res = true;
                if (pReadAreaResult.eResult == E_MessageResult.Success)
                {
                    switch (pReadAreaResult.CommunicationType)
                    {
                        case E_SaetAecCommunicationType.AEC_ModBus:
                            {
                                Res = FromMemoryWordList(pReadAreaResult.WordList);
                                break;
                            }
                        case E_SaetAecCommunicationType.SAET_MPUSB:

                            {
                                Res = FromMPUSBByteArray(pReadAreaResult.SaetResult);
                                break;
                            }

                    }
                }
            }
            catch { Res = false; }
            return Res;
        }


        #endregion // VirtualCommand Methods

        #region IGetModbusAddress Methods
        public int ModBusStartingAddress
        {
            // The raw address 3 from ModBusAECVStartingAddress is the only input to this
            // conversion.
            get { return AECModBusAddressConversion.GetModBusStartingAddress(this.ModBusAECVStartingAddress); }
        }
        public int ModBusNOfWords
        {
            get { return 2; }
        }
        public int ModBusAECVStartingAddress
        {
            get { return 3; }
        }
        #endregion // IGetModbusAddress Methods

        #region Overridden Object Methods

        /// <summary>
        /// Shows only the number, without the transport status.
        /// </summary>
        public override string ToString()
        {
            return _BoardIndex.ToString();
        }

        #endregion // Overridden Object Methods

        public bool AECAvailable
        {
            get { return true; }
        }

        public bool SAETAvailable
        {
            get { return true; }

        }

        public int SAETAddress
        {
            get { return 254; }
        }

        public int SAETNOfBytes
        {
            get { return 1; }

        }

    }

    /// <summary>
    /// Reads the actual dispensing pump step count; only the AEC ModBus path is supported.
    /// </summary>
    public class AECGetActualDispensingPumpStepsResult : AECCmdResult, ISaetAecReadableArea
    {
        #region Private Fields

        private int _ActualDispensingPumpSteps;

        #endregion // Private Fields

        #region Public Properties

        public int ActualDispensingPumpSteps
        {
            get
            {
                return _ActualDispensingPumpSteps;
            }
            set
            {
                _ActualDispensingPumpSteps = value;
            }
        }

        #endregion // Public Properties

        #region VirtualCommand Methods

        public bool FromMemoryWordList(MemoryWordList pWordList)
        {
            bool Res = false;
            try
            {
                // Takes the unsigned value of the whole two-word list and casts it to int.
                _ActualDispensingPumpSteps = (int)pWordList.UnsignedNumericValue;
                Res = true;
            }
            catch { Res = false; }
            return Res;
        }
        public bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
        {
            bool Res = false;
            try
            {
                // Never parses and always returns false. An MPUSB reply therefore makes
                // FromSaetAecReadAreaResult return false even when the transport succeeded.
                Res = false;
            }
            catch { Res = false; }
            return Res;
        }
        public bool FromSaetAecReadAreaResult(SaetAecReadAreaResult pReadAreaResult)
        {
            bool Res = false;
            try
            {
                // Quale Processo di Comunicazione e'stato usato ?
                _SendMsgResult = pReadAreaResult;
                _eResult = _SendMsgResult.eResult;
                _NACKErrorCode = _SendMsgResult.NackErrorCode;
                _RunTimeException = _SendMsgResult.RunTimeException;
                _CmdExecuted = (_SendMsgResult.eResult == E_MessageResult.Success);
                Res = true;
                if (pReadAreaResult.eResult == E_MessageResult.Success)
                {
                    switch (pReadAreaResult.CommunicationType)
                    {
                        case E_SaetAecCommunicationType.AEC_ModBus:
                            {
                                Res = FromMemoryWordList(pReadAreaResult.WordList);
                                break;
                            }
                        case E_SaetAecCommunicationType.SAET_MPUSB:

                            {
                                Res = FromMPUSBByteArray(pReadAreaResult.SaetResult);
                                break;
                            }

                    }
                }
            }
            catch { Res = false; }
            return Res;
        }


        #endregion // VirtualCommand Methods

        #region IGetModbusAddress Methods
        public int ModBusStartingAddress
        {
            // This fixed register is returned directly; ModBusAECVStartingAddress returns -1 and
            // is not used here.
            get { return 11; }
        }
        public int ModBusNOfWords
        {
            get { return 2; }
        }
        public int ModBusAECVStartingAddress
        {
            get { return -1; }
        }
        #endregion // IGetModbusAddress Methods

        #region Overridden Object Methods

        public override string ToString()
        {
            return _ActualDispensingPumpSteps.ToString();
        }

        #endregion // Overridden Object Methods

        public bool AECAvailable
        {
            get { return true; }
        }

        public bool SAETAvailable
        {
            get { return false; }

        }

        /// <summary>
        /// Throws NotSupportedException. SAETAvailable is false for this type, so callers should
        /// check it first.
        /// </summary>
        public int SAETAddress
        {
            get { throw new NotSupportedException(); }
        }

        public int SAETNOfBytes
        {
            get { throw new NotSupportedException(); }

        }

    }

    /// <summary>
    /// Reads the actual dispensing compensation value, either as one byte at SAET address 20 or as
    /// two ModBus words at raw address 25.
    /// </summary>
    public class AECGetActualDispensingCompResult : AECCmdResult, ISaetAecReadableArea
    {
        #region Private Fields

        private int _ActualDispensingComp;

        #endregion // Private Fields

        #region Public Properties

        public int ActualDispensingComp
        {
            get
            {
                return _ActualDispensingComp;
            }
            set
            {
                _ActualDispensingComp = value;
            }
        }

        #endregion // Public Properties

        #region VirtualCommand Methods

        public bool FromMemoryWordList(MemoryWordList pWordList)
        {
            bool Res = false;
            try
            {
                _ActualDispensingComp = (int)pWordList.UnsignedNumericValue;
                Res = true;
            }
            catch { Res = false; }
            return Res;
        }
        public bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
        {
            bool Res = false;
            try
            {
                // Takes its width from the reply's NOfBytes, as the board index read does.
                _ActualDispensingComp = pMPUSBResult.GetIntFromSubByteArray(0, pMPUSBResult.NOfBytes);
                Res = true;
            }
            catch { Res = false; }
            return Res;
        }
        public bool FromSaetAecReadAreaResult(SaetAecReadAreaResult pReadAreaResult)
        {
            bool Res = false;
            try
            {
                // Quale Processo di Comunicazione e'stato usato ?
                _SendMsgResult = pReadAreaResult;
                _eResult = _SendMsgResult.eResult;
                _NACKErrorCode = _SendMsgResult.NackErrorCode;
                _RunTimeException = _SendMsgResult.RunTimeException;
                _CmdExecuted = (_SendMsgResult.eResult == E_MessageResult.Success);
                Res = true;
                // Parsing is attempted only on a successful transport result; otherwise
                // ActualDispensingComp keeps its previous value.
                if (pReadAreaResult.eResult == E_MessageResult.Success)
                {
                    switch (pReadAreaResult.CommunicationType)
                    {
                        case E_SaetAecCommunicationType.AEC_ModBus:
                            {
                                Res = FromMemoryWordList(pReadAreaResult.WordList);
                                break;
                            }
                        case E_SaetAecCommunicationType.SAET_MPUSB:

                            {
                                Res = FromMPUSBByteArray(pReadAreaResult.SaetResult);
                                break;
                            }

                    }
                }
            }
            catch { Res = false; }
            return Res;
        }


        #endregion // HERO_USB_PCP_Software.VirtualCommand Methods

        #region IGetModbusAddress Methods
        public int ModBusStartingAddress
        {
            get { return AECModBusAddressConversion.GetModBusStartingAddress(this.ModBusAECVStartingAddress); }
        }
        public int ModBusNOfWords
        {
            get { return 2; }
        }
        public int ModBusAECVStartingAddress
        {
            get { return 25; }
        }
        #endregion // IGetModbusAddress Methods

        #region Overridden Object Methods

        public override string ToString()
        {
            return _ActualDispensingComp.ToString();
        }

        #endregion // Overridden Object Methods

        public bool AECAvailable
        {
            get { return true; }
        }

        public bool SAETAvailable
        {
            get { return true; }

        }

        public int SAETAddress
        {
            get { return 20; }
        }

        public int SAETNOfBytes
        {
            get { return 1; }

        }

    }

    /// <summary>
    /// Holds step counts for 16 pumps, read either as 16 double words over ModBus or as 64 bytes
    /// over MPUSB.
    /// </summary>
    public class AECGetPumpStepsResult : AECCmdResult, ISaetAecReadableArea
    {
        #region Public Properties

        public int[] PumpStepsArray
        {
            get
            {
                return _PumpStepsArray;
            }
            // Replacing the array changes how many entries the From methods fill, because they
            // loop over its length. PumpSteps still maps pump numbers to indexes 0 to 15.
            set
            {
                _PumpStepsArray = value;
            }
        }

        public int PumpSteps(int pPumpNumber)
        {

            try
            {
                // Pump numbers are 1-based and wrap every 16: pump 1 gives index 0, pump 16 gives
                // 15, and pump 17 gives 0 again. Pump 0 gives -1 in C# and throws
                // IndexOutOfRangeException.
                int Index = (pPumpNumber - 1) % 16;
                if ((Index >= 0) && (Index < 16))
                {
                    return _PumpStepsArray[Index];
                }
                else
                {
                    throw (new IndexOutOfRangeException());
                }
            }
            catch (Exception Ex)
            {
                throw (Ex);
            }
        }


        #endregion // Public Properties

        #region VirtualCommand Methods
        public bool FromMemoryWordList(MemoryWordList pWordList)
        {
            bool Res = false;
            try
            {
                for (int i = 0; i < _PumpStepsArray.Length; i++)
                {
                    // Entry i comes from double word i of the list. If one read throws, the
                    // entries already filled keep their new values and the method returns false.
                    _PumpStepsArray[i] = (int)pWordList.GetDoubleWord(i).UnsignedNumericValue;
                }
                Res = true;
            }
            catch { Res = false; }
            return Res;
        }
        public bool FromMPUSBByteArray(MPUSBReadAreaResult pMPUSBResult)
        {
            bool Res = false;
            try
            {
                for (int i = 0; i < _PumpStepsArray.Length; i++)
                {
                    // Entry i is the 4-byte integer at byte offset i * 4, so 16 entries use bytes
                    // 0 through 63, exactly SAETNOfBytes.
                    _PumpStepsArray[i] = pMPUSBResult.GetIntFromSubByteArray(i * 4, 4);
                };
                Res = true;
            }
            catch { Res = false; }
            return Res;
        }
        public bool FromSaetAecReadAreaResult(SaetAecReadAreaResult pReadAreaResult)
        {
            bool Res = false;
            try
            {
                // Quale Processo di Comunicazione e'stato usato ?
                _SendMsgResult = pReadAreaResult;
                _eResult = _SendMsgResult.eResult;
                _NACKErrorCode = _SendMsgResult.NackErrorCode;
                _RunTimeException = _SendMsgResult.RunTimeException;
                _CmdExecuted = (_SendMsgResult.eResult == E_MessageResult.Success);
                Res = true;
                if (pReadAreaResult.eResult == E_MessageResult.Success)
                {
                    switch (pReadAreaResult.CommunicationType)
                    {
                        case E_SaetAecCommunicationType.AEC_ModBus:
                            {
                                Res = FromMemoryWordList(pReadAreaResult.WordList);
                                break;
                            }
                        case E_SaetAecCommunicationType.SAET_MPUSB:
                            {
                                Res = FromMPUSBByteArray(pReadAreaResult.SaetResult);
                                break;
                            }
                    }
                }
            }
            catch { Res = false; }
            return Res;
        }

        #endregion // VirtualCommand Methods

        #region Private Fields

        /// <summary>
        /// Sized 16 to match the 32 ModBus words and 64 SAET bytes below. The From methods fill
        /// this array in place rather than replacing it.
        /// </summary>
        private int[] _PumpStepsArray = new int[16];

        #endregion // Private Fields

        #region IGetModbusAddress Methods
        public int ModBusStartingAddress
        {
            // Fixed register 245 is used directly, and 32 words are two per pump for 16 pumps.
            get { return 245; }
        }
        public int ModBusNOfWords
        {
            get { return 32; }
        }
        public int ModBusAECVStartingAddress
        {
            get { return -1; }
        }
        #endregion // IGetModbusAddress Methods

        #region Overridden Object Methods

        public override string ToString()
        {
            return _PumpStepsArray.ToString();
        }

        #endregion // Overridden Object Methods
        public bool AECAvailable
        {
            get { return true; }
        }

        public bool SAETAvailable
        {
            // Both transports are available here, unlike the actual dispensing pump steps result,
            // which supports ModBus only.
            get { return true; }

        }

        public int SAETAddress
        {
            get { return 256; }
        }

        public int SAETNOfBytes
        {
            get { return 64; }

        }

    }
}
